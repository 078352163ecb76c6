using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Diagnostics;

namespace WELVANIX.Data
{
    public class ConnectionManager
    {

        private static List<string> _requiredConnectionNames = new List<string>();

        public static List<string> RequiredConnectionNames
        {
            // Callers get the live shared list, and the setter replaces it for every caller of
            // RegisterRequiredConnectionNames.
            get { return _requiredConnectionNames; }
            set { _requiredConnectionNames = value; }
        }


        public static void RegisterRequiredConnectionNames(string names)
        {
            // Pieces are added as split, so spaces are kept and "a,,b" adds an empty name; a null
            // string throws before anything is added.
            string[] connNames = names.Split( ',' );

            foreach( string name in connNames )
                _requiredConnectionNames.Add( name );
        }

        static private string _appName = null;
        static private Assembly _entryAssembly = null;

        public static string AppendAppNameToConnectString( string connectString )
        {
            //if application name already exists, move on
            if( connectString.IndexOf( "Application Name=", 0, StringComparison.OrdinalIgnoreCase ) != -1 )
                return connectString;

            // For a Winform app (or anything else) with an Entry-Point
            if( _entryAssembly == null )
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                if( entryAssembly != null )
                {
                    string appName = entryAssembly.GetName().Name;

                    // Build a Version number with the File version from Version tab in Properties
                    FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(entryAssembly.Location);
                    string appVersion = verInfo.ProductVersion;
                    // Adds the product version after one space, so an app named Orders with
                    // version 2.1 is reported as "Orders 2.1".
                    if( appVersion != null )
                        appName = appName + " " + appVersion;
                    _appName = appName;

                    // The entry assembly is cached, so its name and version are worked out only
                    // once; the web path below caches nothing and runs again on every call.
                    _entryAssembly = entryAssembly;
                }
            }

            if( _entryAssembly == null )
            {
                // Get the current web request context
                HttpContext context = System.Web.HttpContext.Current;
                // With neither an entry assembly nor a current web request, the string is returned
                // unchanged rather than given an empty name.
                if( context == null )
                    return connectString;


                //   Else, figure out Assembly name for ASP.NET
                            
                //   If this is a WebSite Project, the assembly injected via a compilation will follow a naming convention, 
                //   per  http://forums.asp.net/t/1201856.aspx.  Else the assembly will be the actual given Assembly Name
                Assembly assembly = context.ApplicationInstance.GetType().BaseType.Assembly;

                if( assembly == null )
                    return connectString;

                // Web applications get no cached assembly, so a later call from another request
                // may set a different name.
                string appName = assembly.GetName().Name;

                // Build a Version number with the File version from Version tab in Properties
                FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
                string appVersion = verInfo.ProductVersion;
                if( appVersion != null )
                    appName = appName + " " + appVersion;
                _appName = appName;

            }

            // append the app name part, and we're done
            return connectString + ";Application Name=" + _appName + ";";
        }

    }
}
