/*
 * Reads schema-qualified table names from Input.txt, echoes them, then scripts each matching
 * table's definition from the SampleDb database through SMO. Each non-blank line is split on ';'
 * into entries, and each entry on '.' into a SchemaDefinition. GetSchemaDefinitionFromDataBase
 * opens one SMO server connection and, for every entry, scans all tables of the database,
 * appending the scripts of matches to a per-schema file and the console. Parse errors surface as
 * exceptions caught in Main.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace Schema_Definition
{
    class Program
    {
        static string ConnectionString = ConfigurationManager.ConnectionStrings["SampleDb"].ConnectionString;

        static void Main(string[] args)
        {
            Console.WriteLine("Load SQL Scripts from the Files.");
            // Waits for Enter before any file is read.
            Console.ReadLine();

            try
            {
                // Each line is paired with its zero-based position in the file before blank lines
                // are dropped.
                var items = File.ReadAllLines("Input.txt")
                                .Select((x, i) => new { Line = x, Number = i })
                                .Where(x => !string.IsNullOrWhiteSpace(x.Line))
                                .ToList();
                // An empty file only prints this message; execution goes on with an empty list and
                // still connects to the database.
                if (!items.Any())
                {
                    Console.WriteLine("File is Empty!!!.");
                }
                List<SchemaDefinition> definitionList = new List<SchemaDefinition>();

                items.ForEach(line =>
                {
                    // For "[dbo].[Users];[sales].[Orders];" the split yields three parts; the
                    // trailing empty part is filtered out, and "[dbo].[Users]" becomes Schema
                    // "[dbo]" and TableName "[Users]". An entry without '.' makes index [1] throw,
                    // which the general catch reports; any segment after a second '.' is ignored.
                    var d = line.Line.Split(';');
                    var x = d.Where(s => !string.IsNullOrWhiteSpace(s))
                             .Select(s => new SchemaDefinition { Schema = s.Split('.')[0], TableName = s.Split('.')[1] });
                    definitionList.AddRange(x);
                });

                foreach (var X in definitionList)
                {
                    Console.WriteLine(X.FullDefinition);
                }

                GetSchemaDefinitionFromDataBase(definitionList);
            }
            catch (FileNotFoundException fe)
            {
                Console.WriteLine("No Input.txt file found in the Execution Path.");
                Console.WriteLine("Message:" + fe.FileName + ":" + fe.Message);
                Console.ReadLine();
            }
            catch (Exception e)
            {
                Console.WriteLine("Some Error Found, Delete the file & Recreate it.");
                Console.WriteLine("May be Not a Proper Data : \n Input Format: [SchemaName].[TableName];[SchemaName].[TableName]; " +
                    "\n Other Contents or Data Should be Removed.");
                Console.WriteLine("Message:" + e.Message);
                Console.ReadLine();
            }

            Console.ReadLine();
        }

        private static void GetSchemaDefinitionFromDataBase(List<SchemaDefinition> schemaDefinitions)
        {
            using (SqlConnection cn = new SqlConnection(ConnectionString))
            {
                ServerConnection serverConnection = new ServerConnection();
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConnectionString);

                serverConnection.ConnectionString = builder.ToString();

                Server server = new Server(serverConnection);

                server.ConnectionContext.Connect();

                // The database is picked by this fixed name from the server's database list.
                Database database = server.Databases["SampleDb"];

                try { schemaDefinitions.ForEach(sd =>
                {
                    foreach (Table table in database.Tables)
                    {
                        // Brackets are trimmed only for this comparison, so "[dbo]" matches a
                        // table in schema dbo.
                        if (table.Schema == sd.Schema.Trim('[',']') && table.Name == sd.TableName.Trim('[',']'))
                        {
                            // The file name keeps the untrimmed schema text, so "[dbo]" gives
                            // "[dbo]_output.sql"; Append mode makes all tables of one schema, and
                            // repeated runs, accumulate in the same file.
                            using (var fileStream = new FileStream($"{sd.Schema}_output.sql", FileMode.Append, FileAccess.Write))
                            {
                                using (StreamWriter streamWriter = new StreamWriter(fileStream))
                                {
                                    var scripter = new Scripter(server);
                                    // Only the CREATE definition is produced, without row data.
                                    scripter.Options.ScriptData = false;
                                    scripter.Options.ScriptSchema = true;
                                    var scripts = scripter.EnumScript(new SqlSmoObject[] { table });
                                    foreach (string script in scripts)
                                    {
                                        streamWriter.WriteLine(script);
                                        Console.WriteLine(script);
                                    }
                                }
                            }
                        }
                    }
                }); }
                // Closes the SMO connection opened above, also when scripting throws.
                finally { server.ConnectionContext.Disconnect(); }
            }
        }
    }
}
