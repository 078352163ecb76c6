using System;
using WELVANIX.Data;

namespace WELVANIX.Example
{
    class Program
    {
        // Registers the comma-separated connection names given and prints a tagged connection string for each.
        static void Main( string[] args )
        {
            ConnectionManager.RegisterRequiredConnectionNames( args[0] );

            foreach( string name in ConnectionManager.RequiredConnectionNames )
                Console.WriteLine( ConnectionManager.AppendAppNameToConnectString( "Data Source=localhost;Initial Catalog=" + name ) );
        }
    }
}
