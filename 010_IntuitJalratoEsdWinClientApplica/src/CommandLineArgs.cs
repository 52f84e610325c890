namespace Intuit.Jalrato.Esd.WinClient.Application.Updater {
    using System;

    /// <summary>
    /// Responsible for parsing command line arguments for
    /// the Updater.
    /// </summary>
    /// <remarks>
    /// - Command   -c  /c      -command    
    /// - ConfigurationFile     -cf /cf     -configurationfile
    /// - PassThroughArgs       -p  /p      -passthroughargs    
    /// </remarks>
    class CommandLineArgs {
        string mCommand;        
        string mAssemblyName;
        string mConfigurationFile;
        bool mShadowCopyFiles;
        /// <summary>
        /// Starts empty rather than null, so callers can enumerate it when no pass-through flag was
        /// given.
        /// </summary>
        string[] mPassThroughArgs = new string[]{};

        /// <summary>
        /// Creates a new instance of the <see cref="CommandLineArgs"/>
        /// class using
        /// </summary>
        /// <param name="args"></param>
        public CommandLineArgs(string[] args) {
            Parse(args);
        }

        /// <summary>
        /// Parses the specified args into the 
        /// class' public properties.
        /// </summary>
        /// <param name="args"></param>
		/// <exception cref="ArgumentOutOfRangeException"></exception>
        private void Parse(string[] args) {
            // Flags are matched case-insensitively, and every flag except the pass-through flag
            // consumes exactly one following value.
            for( int i = 0; i < args.Length; i++ ) {
                string flag = args[i].ToLower();
                switch( flag ) {
                    case "-command":
                    case "-c":
                    case "/command":
                    case "/c":
                        // If the flag is the last argument, args[++i] indexes past the end and
                        // throws IndexOutOfRangeException.
                        mCommand = args[++i];
                        break;
                    case "-assemblyname":
                    case "-a":
                    case "/assemblyname":
                    case "/a":
                        mAssemblyName = args[++i];
                        break;
                    case "-configurationfile":
                    case "-cf":
                    case "/configurationfile":
                    case "/cf":
                        mConfigurationFile = args[++i];
                        break;
                    case "-shadowcopyfiles":
                    case "-sc":
                    case "/shadowcopyfiles":
                    case "/sc":
                        // Only the text Boolean.Parse accepts ("true" or "false" in any case, with
                        // surrounding spaces) is allowed; anything else throws FormatException.
                        mShadowCopyFiles = Boolean.Parse(args[++i]);
                        break;
                    case "-passthroughargs":
                    case "-p":
                    case "/passthroughargs":
                    case "/p":
                        // Everything after this flag is copied verbatim, including text that looks
                        // like flags, so this must come last. For args {"-c","x","-p","a","/b"},
                        // start is 3, length is 2, and the result is {"a","/b"}.
                        int start = i + 1;
                        int length = args.Length - start;
                        // When the flag is the final argument, length is 0 and the result is an
                        // empty array.
                        mPassThroughArgs = new string[length];
                        Array.Copy( args, start, mPassThroughArgs, 0 , length );
                        //this will trip us out of the loop
                        i = args.Length;
                        break;
                    default:
                        // An unrecognized token, including a stray value, stops parsing with its
                        // lowercased text as the parameter name.
                        throw new ArgumentOutOfRangeException(flag);
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the command 
        /// </summary>
        public string Command {
            get { return mCommand; }
            set { mCommand = value; }
        }

        /// <summary>
        /// Gets or sets the name of the assembly.
        /// </summary>
        public string AssemblyName {
            get { return mAssemblyName; }
            set { mAssemblyName = value; }
        }

        /// <summary>
        /// Gets or sets the configuration file to load.
        /// </summary>
        public string ConfigurationFile {
            get { return mConfigurationFile; }
            set { mConfigurationFile = value; }
        }

        /// <summary>
        /// Gets or sets whether assembly files should
        /// be shadow copied when executing an assembly.
        /// </summary>
        public bool ShadowCopyFiles {
            get { return mShadowCopyFiles; }
            set { mShadowCopyFiles = value; }
        }

        /// <summary>
        /// Gets or sets the set of arguments to pass through to the 
        /// invoked assembly.
        /// </summary>
        public string[] PassThroughArgs {
            get { return mPassThroughArgs; }
            set { mPassThroughArgs = value; }
        }
    }
}
