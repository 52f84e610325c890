<?xml version="1.0" encoding="utf-8"?>
<!-- The application style library: no styles, the controls keep their own look. -->
<styleLibrary />
