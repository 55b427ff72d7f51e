using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Xml;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using nortetix.UI;
using nortetix.UI.Services;
using pE.Services.AppState;
using pE.Services.Platform;
using pE.Services.SqlClient;
using pE.Utility;

namespace pE.Pages{

    public partial class ExportImport : ComponentBase {

        [Parameter]
            public EventCallback<string>        OnImport            { get; set; }

        [Parameter]
            public bool                         HideExportPanel     { get; set; }

        [Parameter]
            public bool                         HideImportPanel     { get; set; }

        [Parameter]
            public EventCallback                OnClickCancel       { get; set; }

        [Parameter]
            public EventCallback<Func<Task>>    OnProvideSaveAction { get; set; }

        [Inject]
            private IJSRuntime                  _jsRuntime          { get; set; } = null!;

        [Inject]
            private IPlatformBase               _platform           { get; set; } = null!;


        [Inject]
            private IAppStateBase               _appState           { get; set; } = null!;

        [Inject]
            private IToastService               _toastService       { get; set; } = null!;

        [Inject]
            private IMessageBoxService          _messageBoxService  { get; set; } = null!;

        [Parameter]
            public string                       CssClassModalContent { get; set; } = string.Empty;

        [Parameter]
            public List<List<string>>           DataContainer       { get; set; } = new List<List<string>>();

        private string                          SelectedAction      = "export";
        private string                          SelectedSeparator   = ";";
        private string                          SelectedFormat      = "csv";
        private string                          ImportData          = string.Empty;
        private string?                         SelectedTable;

        public List<TableModel>                         AvailableTables { get; set; }
        private Dictionary<string, List<List<string>>>  ParsedTables    { get; set; } = new Dictionary<string, List<List<string>>>();
        private const string                            TableIdentifierPrefix = "[TABLE-NAME]:";

        public class TableModel {
            public string    Id   { get; set; } = null!;
            public string    Name { get; set; } = null!;
        }

        /// <summary>
        /// Component initialization
        /// </summary>
        protected override async Task OnInitializedAsync() {
            if (OnProvideSaveAction.HasDelegate) {
                // The host receives this method so that its own save button can run whichever
                // action is currently selected on this page.
                await OnProvideSaveAction.InvokeAsync(OnClickExportImport);
            }
        }

        protected override async Task OnParametersSetAsync() {

            await Task.Delay(10);

            // 1. Setup initial state
            if (HideExportPanel) {
                // When the export panel is hidden, import becomes the selected action, so the
                // import section and button are shown.
                SelectedAction = "import";
            }

            // 2. Clear previous data to prevent duplicates if component re-renders
            ParsedTables.Clear();

            if (AvailableTables == null) {
                AvailableTables = new List<TableModel>();
            }
            // The dropdown and ParsedTables are rebuilt from scratch every time parameters are
            // set, so re-renders do not add duplicate entries. SelectedTable is kept, and it only
            // finds data if the same ID appears again.
            AvailableTables.Clear();

            // 3. Parsing Logic: Split "One Big List" into "Separate Tables"
            // We track the current active table ID as we iterate
            string currentTableId = string.Empty;

            if (DataContainer.Any()) {
                foreach (var row in DataContainer) {

                    if (row.Count == 0) continue;

                    string firstCell = row[0];

                    // CHECK: Is this a metadata marker row?
                    if (firstCell.StartsWith(TableIdentifierPrefix, StringComparison.OrdinalIgnoreCase)) {

                        // A. Extract the ID (e.g., "todo" from "[TABLE-NAME]:todo")
                        currentTableId = firstCell.Substring(TableIdentifierPrefix.Length).Trim();

                        // B. Populate the dropdown list
                        AvailableTables.Add(new TableModel {
                            Id      = currentTableId,
                            Name    = currentTableId
                        });

                        // C. Initialize the container for this table
                        ParsedTables[currentTableId] = new List<List<string>>();

                        // NOTE: We do NOT add this row to the data. 
                        // This effectively "removes" the marker row from the export/import data.
                        continue;
                    }

                    // ELSE: It is a data row. Add it to the CURRENT table container.
                    if (!string.IsNullOrEmpty(currentTableId)) {
                        // Rows that come before the first marker row have no table to belong to
                        // and are dropped. A marker repeated with the same ID replaces the earlier
                        // list, so only the rows after its last occurrence remain.
                        ParsedTables[currentTableId].Add(row);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the click event for export or import based on SelectedAction.
        /// </summary>
        private async Task OnClickExportImport() {
            if (SelectedAction == "export") {
                await OnClickExport();
            }
            else {
                await OnClickImport();
            }
        }

        /// <summary>
        /// Handles the export button click.
        /// Generates the file in the selected format and saves it via the platform service.
        /// </summary>
        private async Task OnClickExport() {
            try {
                // Get the rows of the selected table
                var dataToExport = GetExportData();
                if (dataToExport.Count == 0) {
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Info"),
                        _appState.T(_appState.T("There is no data!"))
                    );
                    return;
                }

                // Generate the file in memory
                using (Stream stream = new MemoryStream()) {

                    // The directory picker runs before the format is checked. A cancelled picker
                    // gives an empty path rather than null.
                    string pathNativ    = await _platform.DirectoryPicker()??"";
                    bool IsNative       = _appState.IsNativeApp == true;

                    // The timestamp is to the second, so two exports of the same table within the
                    // same second get the same name.
                    string filename     = $"{SelectedTable}_{DateTime.Now:yyyyMMdd_HHmmss}";
                    // A folder path is prefixed only for the native Windows client. Everywhere
                    // else the bare name is passed, and pathNativ is handed to the save call
                    // separately.
                    filename            = IsNative && _platform.GetCurrPlatform()==PLATFORMS.WINDOWS_CLIENT ? System.IO.Path.Combine(pathNativ, filename) : filename;
                    string extension    = string.Empty;

                    // Determine which format was chosen
                    if (SelectedFormat == "csv") {
                        await GenerateCsvStream(dataToExport, SelectedSeparator, stream);
                        extension   = "csv";                        
                    } 
                    else if (SelectedFormat == "json") {
                        await GenerateJsonStream(dataToExport, stream);
                        extension   = "json";
                    }
                    else if (SelectedFormat == "xml") {
                        await GenerateXmlStream(dataToExport, stream);
                        extension   = "xml";                        
                    }

                    filename = filename + "." +  extension;

                    // The generators catch their own errors and leave the stream empty when they
                    // fail. With an empty stream nothing is saved and no success is reported.
                    if (stream.Length > 0) {
                        // The generators leave the stream at its end, so it has to be rewound
                        // before the platform service reads it.
                        stream.Position = 0;

                        try {
                            ScalarModel result  = await _platform.SaveFileNativeAsync(filename, stream, pathNativ, "");
                            if (!result.out_value_bool) {
                                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + result.out_err);
                                return;
                            }


                        }
                        catch (Exception tx) {
                            await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(tx.Message));
                            return;
                        }

                        await _toastService.ShowSuccessAsync(_appState.T("The data has been successfully exported."), _appState.T("Success"));
                    }
                }
            }
            catch (Exception tx) {
                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(tx.Message));
            }
        }

        /// <summary>
        /// Handles the import button click.
        /// </summary>
        private async Task OnClickImport() {
            try {
                // The import button is already disabled when the text is empty. This check covers
                // the path where the host triggers the action itself.
                if (string.IsNullOrEmpty(ImportData)) {
                    await _messageBoxService.ShowOkAsync(
                        _appState.T("Info"),
                        _appState.T(_appState.T("There is no data!"))
                    );
                    return;
                }

                // The pasted text is passed to the host unparsed. If no handler is attached,
                // import silently does nothing.
                if (OnImport.HasDelegate) {
                    await OnImport.InvokeAsync(ImportData);
                }
            }
            catch (Exception tx) {
                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(tx.Message));
            }
        }

        /// <summary>
        /// Gets the data for export: the rows of the selected table.
        /// </summary>
        public List<List<string>> GetExportData() {
            try {
                
                if (string.IsNullOrEmpty(SelectedTable)) {
                    return new List<List<string>>();
                }

                // Retrieve the specific rows for this table
                if (ParsedTables.ContainsKey(SelectedTable)) {
                    // This returns the list held in ParsedTables, not a copy. Its first row is
                    // used as the header by the JSON and XML writers.
                    return ParsedTables[SelectedTable];
                }

                return new List<List<string>>();
            }
            catch (Exception tx) {
                // GetExportData is synchronous, so the message box is started without waiting for
                // it to finish.
                _ = _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(tx.Message));
                return new List<List<string>>();
            }
        }

        /// <summary>
        /// Writes the provided data as CSV into the stream using the specified separator.
        /// </summary>
        private async Task GenerateCsvStream(List<List<string>> data, string separator, Stream stream) {
            try {

                // UTF8Encoding(false) writes no byte-order mark. leaveOpen keeps the MemoryStream
                // usable after the writer is disposed, because the caller still needs to rewind it
                // and save it.
                UTF8Encoding encoding   = new UTF8Encoding(false); // No BOM
                
                // Open writer, but leave the underlying stream open
                using (var writer = new StreamWriter(stream, encoding, 1024, leaveOpen: true)) {
                    // Every row is written, header included, in the order it is stored.
                    foreach (var row in data) { // Header + Rows
                        var escapedCells    = row.Select(cell => EscapeCsvField(cell, separator));
                        await writer.WriteLineAsync(string.Join(separator, escapedCells));
                    }
                    await writer.FlushAsync();
                }
            }
            catch (Exception tx) {
                stream.SetLength(0);
                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(tx.Message));
            }


        }

        /// <summary>
        /// Writes the provided data as JSON into the stream.
        /// Uses the first row as headers.
        /// </summary>
        private async Task GenerateJsonStream(List<List<string>> data, Stream stream) {
            try {

                // With only a header row, the result is an empty JSON array "[]". With no rows at
                // all, nothing is written and the export is skipped.
                if (data == null || data.Count == 0) return;

                // 1. Prepare Headers (First row)
                var headers     = data.First();

                // 2. Prepare Data Rows (Remaining rows)
                // We skip the first one since that was the header
                var dataRows    = data.Skip(1);

                // 3. Convert List<List<string>> to List<Dictionary<string, string>>
                List<Dictionary<string, string>> jsonList   = new();

                foreach (var rowValues in dataRows) {
                    var rowDictionary = new Dictionary<string, string>();

                    // Each object has exactly the header's keys. Missing cells become empty
                    // strings, and cells beyond the header count are dropped. If two header names
                    // are the same, the later column's value overwrites the earlier one.
                    for (int i = 0; i < headers.Count; i++) {
                        // Get column name
                        var key     = headers[i];

                        // Get value, handling potential skew (if row has fewer columns than header)
                        var value   = (i < rowValues.Count) ? rowValues[i] : string.Empty;

                        rowDictionary[key] = value;
                    }

                    jsonList.Add(rowDictionary);
                }

                // 4. Serialize to JSON

                // Format
                var jsonOptions = new JsonSerializerOptions(JsonContext.Default.ListDictionaryStringString.Options) { 
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping 
                };

                // Serialize
                string jsonString = System.Text.Json.JsonSerializer.Serialize(jsonList, jsonOptions);
                
                
                UTF8Encoding encoding = new UTF8Encoding(false); // No BOM

                using (var writer = new StreamWriter(stream, encoding, 1024, leaveOpen: true)) {
                    await writer.WriteAsync(jsonString);
                    await writer.FlushAsync();
                }
            }
            catch (Exception tx) {
                stream.SetLength(0);
                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(tx.Message));
            }
        }

        /// <summary>
        /// Writes the provided data as XML into the stream.
        /// Uses the first row as the XML element names (headers).
        /// </summary>
        private async Task GenerateXmlStream(List<List<string>> data, Stream stream) {
            try {
                if (data == null || data.Count == 0) return;

                // 1. Prepare Headers (First row)
                var headers     = data.First();
                var dataRows    = data.Skip(1);

                // Encoding WITHOUT BOM
                UTF8Encoding encoding = new UTF8Encoding(false);
                
                using (var writer = new StreamWriter(stream, encoding, 1024, leaveOpen: true))
                using (var xml = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true, Encoding = encoding, Async = true })) {

                    xml.WriteStartDocument();
                    
                    // 'SelectedTable', sanitized like the column names, is used as the root element name
                    xml.WriteStartElement(XmlConvert.EncodeName(SelectedTable));

                    // 3. Iterate Data Rows
                    foreach (var rowValues in dataRows) {
                        xml.WriteStartElement("Row"); // Wrapper for the record

                        for (int i = 0; i < headers.Count; i++) {
                            // Get column name and sanitize it for XML
                            var colName = XmlConvert.EncodeName(headers[i]);

                            // Get value, handling potential skew
                            var value   = (i < rowValues.Count) ? rowValues[i] : string.Empty;

                            // Write element: <ColumnName>Value</ColumnName>
                            xml.WriteElementString(colName!, value);
                        }

                        xml.WriteEndElement(); // End Row
                    }

                    xml.WriteEndElement(); // End RootElement
                    xml.WriteEndDocument();

                    // The XmlWriter is flushed first and then the StreamWriter, so all buffered
                    // text reaches the MemoryStream before it is rewound.
                    await xml.FlushAsync();
                    await writer.FlushAsync();

                }
            }
            catch (Exception tx) {
                stream.SetLength(0);
                await _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(tx.Message));
            }

        }       

        /// <summary>
        /// Escapes a CSV field if it contains the separator, quotes, or newlines.
        /// </summary>
        private string EscapeCsvField(string cell, string separator) {
            try {

                if (!string.IsNullOrEmpty(cell)) { 
                    // Check if we need to escape (using current separator dynamically)
                    if (cell.Contains(separator) || cell.Contains("\n") || cell.Contains("\"")) {
                        // Escape quotes by doubling them and wrap in quotes
                        return $"\"{cell.Replace("\"", "\"\"")}\"";
                    }
                }

                // A null cell is written as an empty field.
                return cell ?? string.Empty;
            }
            catch (Exception tx) {
                _ = _messageBoxService.ShowOkAsync(_appState.T("Error"), _appState.T(Appl.DefaultErrorText) + " " + ErrorHelper.GetErrorContext(tx.Message));
                return string.Empty;
            }


        }

        /// <summary>
        /// Handles the cancel button click and closes the modal.
        /// </summary>
        private async Task HandleCancel() {
            if (OnClickCancel.HasDelegate) {
                await OnClickCancel.InvokeAsync();
            }
        }
    }
}
