/*
 * Tests check four things about ConnectionManager. Registering a comma-separated string should
 * append each piece to the list last assigned. The example program, run under mono, should print
 * one tagged line per name. A string that already names an application should pass through
 * unchanged. Inside a web request, the tag should come from the assembly holding Global rather
 * than from the dynamic subclass ASP.NET-style hosting creates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Web;
using Xunit;

namespace WELVANIX.Data.Tests
{
    /// <summary>
    /// Empty on purpose: the web test derives a dynamic type from it, so only its assembly can give
    /// the expected tag.
    /// </summary>
    public class Global : HttpApplication { }

    public class ConnectionManagerTests
    {
        [Fact]
        public void RegisteringAddsEachPieceToTheListTheSetterGave()
        {
            List<string> names = new List<string>();
            ConnectionManager.RequiredConnectionNames = names;

            ConnectionManager.RegisterRequiredConnectionNames( "Orders,Reports" );

            // Same, not Equal: the list given to the setter must be the one that receives the
            // names.
            Assert.Same( names, ConnectionManager.RequiredConnectionNames );
            Assert.Equal( new[] { "Orders", "Reports" }, names );
        }

        [Fact]
        public void ExampleTagsEachNameWithItsEntryAssembly()
        {
            ProcessStartInfo start = new ProcessStartInfo( "mono", "Example.exe Orders,Reports" );
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            Process example = Process.Start( start );
            // Output is read to the end before WaitForExit, so a full pipe cannot stall the child;
            // TrimEnd drops the final newline so Split yields exactly one entry per name.
            string[] lines = example.StandardOutput.ReadToEnd().TrimEnd().Split( '\n' );
            example.WaitForExit();

            Assert.Equal( 0, example.ExitCode );
            Assert.Equal( 2, lines.Length );
            Assert.All( lines, line => Assert.EndsWith( ";Application Name=Example 2.1.0;", line ) );
        }

        [Fact]
        public void StringThatNamesAnApplicationIsUnchanged()
        {
            string cs = "Data Source=x;Application Name=Other;";

            Assert.Equal( cs, ConnectionManager.AppendAppNameToConnectString( cs ) );
        }

        [Fact]
        public void WebRequestTagsWithTheGlobalClassAssembly()
        {
            // With no current request, the plain string is expected back untouched.
            HttpContext.Current = null;
            Assert.Equal( "Data Source=x", ConnectionManager.AppendAppNameToConnectString( "Data Source=x" ) );

            HttpContext.Current = new HttpContext( new HttpRequest( "", "http://localhost/", "" ), new HttpResponse( TextWriter.Null ) );
            // ASP.NET derives the Global.asax class it compiles, in an assembly of its own, from the application's Global class.
            TypeBuilder compiled = AssemblyBuilder.DefineDynamicAssembly( new AssemblyName( "App_global.asax" ), AssemblyBuilderAccess.Run )
                .DefineDynamicModule( "App_global.asax" ).DefineType( "ASP.global_asax", TypeAttributes.Public, typeof( Global ) );
            // The application instance is the derived type, whose own assembly is App_global.asax.
            HttpContext.Current.ApplicationInstance = (HttpApplication) Activator.CreateInstance( compiled.CreateType() );

            Assert.Equal( "Data Source=x;Application Name=Tests 3.4.0;", ConnectionManager.AppendAppNameToConnectString( "Data Source=x" ) );
        }
    }
}
