using System.Runtime.CompilerServices;

// The update program's tests set the application's update server, an internal setting.
[assembly: InternalsVisibleTo("UpdateUI.Tests")]
