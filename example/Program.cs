/*
 * Runs the function builder's metadata the way a host add-in would, from the command line, and
 * prints what the host would show. It registers the logger and the Excel and Word reference
 * parsers in a Unity container and hands that container to DiContainerProvider. It then loads
 * functions.xml and lists the functions that match the first argument. If one of them matches
 * exactly, it turns each later argument into a parameter value, validates the call and prints the
 * prompt, the errors, whether saving is enabled and the options offered. When a parameter was
 * named, it also prints that parameter's allowed values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Logging;
using Talrotro.FunctionBuilder.Common.Parsers;
using Talrotro.FunctionBuilder.Common.Text;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Di;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Parsers;
using Unity;

namespace Talrotro.FunctionBuilder.Metadata.Example
{
    /// <summary>
    /// Plays the host add-in: dotnet run --project example -- FUNCTION [Id=Value ...]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // 1. The host's container.
            var container = new UnityContainer();
            container.RegisterType<IFbLogger, FbLogger>();
            container.RegisterType<IExcelRefAndRangeParser, ExcelRefAndRangeParser>();
            container.RegisterType<IWordBookmarkReferenceParser, WordBookmarkReferenceParser>();
            // DiContainerProviderTests expects a second assignment to throw, so the container is
            // handed over once, before any metadata is used.
            DiContainerProvider.Container = container;

            // 2. The metadata file.
            FunctionBuilderMetadata metadata;
            // The file is looked up next to the built program (AppContext.BaseDirectory), not in
            // the current working directory.
            using (var reader = File.OpenText(Path.Combine(AppContext.BaseDirectory, "functions.xml")))
            {
                metadata = (FunctionBuilderMetadata)new XmlSerializer(typeof(FunctionBuilderMetadata)).Deserialize(reader);
            }

            // 3. The functions matching the typed text.
            var typed = args.Length > 0 ? args[0] : string.Empty;
            Console.WriteLine($"Functions matching '{typed}':");
            foreach (var tuple in metadata.GetFunctionListDisplayValues(typed, null))
            {
                Console.WriteLine($"  {tuple.Key} - {tuple.Description}");
            }

            IFunctionMetadata function;
            // Alternative names count here too; if nothing matches, the program stops after
            // printing the list.
            if (!metadata.TryGetFunctionMetadata(typed, out function, matchAlternativeNames: true))
            {
                return;
            }

            // 4. The typed parameters, validated.
            var parser = container.Resolve<ExternalValueReferenceParser>();
            // Set to Excel to match data.HostingApp below, so reference checks and validation
            // assume the same host.
            parser.HostingApp = HostingAppEnum.WindowsExcel;
            var values = new Dictionary<IParameterMetadata, IEnumerable<object>>();
            IParameterMetadata lastParameter = null;
            foreach (var input in args.Skip(1))
            {
                IParameterMetadata parameter;
                string value;
                // An input the function cannot map to one of its parameters is reported and
                // skipped; the others are still processed.
                if (!function.TryParseUserParameterInput(input, out parameter, out value))
                {
                    Console.WriteLine($"Unknown parameter: {input}");
                    continue;
                }
                // This is recorded even when the input carried no value, so the prompt and the
                // allowed-values list below follow the last parameter named.
                lastParameter = parameter;
                if (value != null)
                {
                    // Each parameter keeps one value; if the same Id is given twice, the later
                    // value replaces the earlier one.
                    values[parameter] = new object[] { value };
                }
            }
            var data = FunctionData.NewFrom(function, values);
            data.HostingApp = HostingAppEnum.WindowsExcel;
            foreach (var valueData in data.Parameters.Values.SelectMany(p => p.Values))
            {
                // A value the parser takes for an external reference is marked as not literal, and
                // every other value as literal; these flags are set before GetFunctionErrors runs.
                valueData.IsValueLiteral = !parser.GetIsExternalValueReference(valueData.StringValue);
            }
            // The return value is ignored; the errors are stored in data and read back through
            // GetAllErrors below.
            metadata.GetFunctionErrors(function.Id, data);

            // 5. What the host shows.
            var prompt = metadata.GetPrompt(function.Id, false, lastParameter != null, lastParameter?.Id)
                .Select(run => run.Decorations == TextDecorationEnum.None ? run.Text : $"*{run.Text}*");
            // A run with no decoration prints as it is, and a bold or underlined run is wrapped in
            // asterisks, for example "*Security*".
            Console.WriteLine($"Prompt: {string.Concat(prompt)}");
            foreach (var error in data.GetAllErrors().Select(e => e.GetErrorInfo()))
            {
                Console.WriteLine($"Error: {error.Reason}: {error.Description}");
            }
            Console.WriteLine($"Save enabled: {function.GetIsSaveEnabled(data)}");
            var options = new List<KeyDescriptionTuple>();
            function.GetOptionalParameterDisplayValues(options, data);
            Console.WriteLine("Options:");
            options.ForEach(o => Console.WriteLine($"  {o.Key} - {o.Description}"));
            if (lastParameter != null)
            {
                data.CurrentParameter = lastParameter;
                data.CurrentParameterValue = values.TryGetValue(lastParameter, out var current) ? current.Single() : null;
                var allowed = new List<KeyDescriptionTuple>();
                lastParameter.GetDisplayValues(allowed, data);
                Console.WriteLine($"Allowed values of {lastParameter.Id}:");
                allowed.ForEach(a => Console.WriteLine($"  {a.Key} - {a.Description}"));
            }
        }
    }
}
