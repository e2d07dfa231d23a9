/*
 * Tests run the built program as a child process and check what it prints and writes. NewFolder
 * makes a fresh temporary folder and writes Input.txt there unless the input is null. Run starts
 * the program in that folder, closes its standard input and returns everything it printed. The
 * fact checks per-schema script files and the echoed output, and the theory checks the message for
 * missing, empty or malformed input.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Schema_Definition.Tests
{
    // Runs the built program as its users do, in a fresh working folder, with standard input closed.
    public class ProgramTests
    {
        private static string NewFolder(string input)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            if (input != null)
            {
                File.WriteAllText(Path.Combine(folder, "Input.txt"), input);
            }
            return folder;
        }

        private static string Run(string folder)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Schema_Definition.dll"))
            {
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                // Closed standard input makes any console read end at once instead of waiting.
                process.StandardInput.Close();
                // Output is read to the end before WaitForExit so that the child never stalls on a
                // full output pipe.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void ScriptsEachNamedTableIntoItsSchemaFile()
        {
            var folder = NewFolder("dbo.Customers;\n\n[sales].[Orders];\n");
            var output = Run(folder);
            var dbo = File.ReadAllText(Path.Combine(folder, "dbo_output.sql"));
            // The schema keeps its brackets in the file name: "[sales].[Orders]" goes to
            // "[sales]_output.sql", and "dbo.Customers" goes to "dbo_output.sql".
            var sales = File.ReadAllText(Path.Combine(folder, "[sales]_output.sql"));

            Assert.Contains("dbo.Customers\n[sales].[Orders]\n", output);
            Assert.StartsWith("CREATE TABLE [dbo].[Customers](\n\t[Id] [int4] NOT NULL,\n\t[Name] [varchar](40) NOT NULL,\n\t[Email] [varchar](80) NULL,\n\t[Since] [date] NULL\n)", dbo);
            Assert.StartsWith("CREATE TABLE [sales].[Orders](\n\t[Id] [int4] NOT NULL,\n\t[CustomerId] [int4] NOT NULL,\n\t[Total] [numeric] NULL,\n\t[Placed] [timestamp] NOT NULL\n)", sales);
            // Both scripts are also printed, dbo first, in input order.
            Assert.Contains(dbo + sales, output);
        }

        [Theory]
        [InlineData(null, "No Input.txt file found in the Execution Path.\nMessage:{0}/Input.txt:")]
        [InlineData("", "File is Empty!!!.")]
        [InlineData("dbo;\n", "Some Error Found, Delete the file & Recreate it.\nMay be Not a Proper Data : \n Input Format: [SchemaName].[TableName];[SchemaName].[TableName]; ")]
        public void SaysWhatIsWrongWithTheInput(string input, string message)
        {
            var folder = NewFolder(input);

            // In the missing-file message, {0} becomes this folder, so the expected text names
            // folder/Input.txt.
            Assert.Contains(string.Format(message, folder), Run(folder));
        }
    }
}
