/*
 * Runs a JavaScript expression in a WebView2 page through the DevTools "Runtime.evaluate" method
 * and returns its plain value. EvaluateAsync serializes an EvaluateAsyncParameters into camelCase
 * JSON and sends it. It parses the reply into FunctionCallResult, turns any reported script
 * exception into an InvalidOperationException, and otherwise returns Result.Value. The nested
 * classes mirror the protocol's JSON shapes for requests and replies.
 */
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Threading.Tasks;

namespace Welsano.OneMark.Public
{
    /// <summary>
    /// https://stackoverflow.com/questions/65137187/c-sharp-webview2-execute-script-and-return-completionhandler
    /// https://microsoftedge.github.io/edgedevtools/ProtocolViewer
    /// </summary>
    public class WebView2DevTools
    {
        // Take JavaScript function code as input

        // Call function through dev tools protocol method call "Runtime.evaluate"
        // Return result

        private readonly Microsoft.Web.WebView2.Core.CoreWebView2 _coreWebView2;
        public WebView2DevTools(Microsoft.Web.WebView2.Core.CoreWebView2 coreWebView2)
        {
            _coreWebView2 = coreWebView2;
        }

        /// <summary>
        /// For example, "1+2" is sent as
        /// {"expression":"1+2","returnByValue":true,"awaitPromise":true}. A reply such as
        /// {"result":{"type":"number","value":3}} yields 3, which Newtonsoft returns as a long.
        /// </summary>
        public async Task<object> EvaluateAsync(string jsFunctionCode)
        {
            var parameters = JsonConvert.SerializeObject(new EvaluateAsyncParameters
            {
                Expression = jsFunctionCode,
            }, GetSerializerSettings());

            // 将嵌套的参数结构体作为 JSON 字符串类型传入，否则会出现 Invalid Parameter 无效参数的错误
            var devToolsResult = await _coreWebView2.CallDevToolsProtocolMethodAsync("Runtime.evaluate", parameters);

            // Default settings are enough here because Newtonsoft matches property names without
            // regard to case, so the reply's "result" and "exceptionDetails" fill Result and
            // ExceptionDetails.
            FunctionCallResult functionCallResult = JsonConvert.DeserializeObject<FunctionCallResult>(devToolsResult);

            // This check runs before Result is read, so a failed script raises an exception
            // instead of returning a value. The code assumes Result is present whenever no
            // exception is reported.
            ThrowJavascriptErrorIfAny(functionCallResult);

            return functionCallResult.Result.Value;
        }

        /// <summary>
        /// CamelCase turns ReturnByValue into "returnByValue", matching the protocol's names.
        /// Ignoring nulls leaves every optional parameter that was not set out of the request, so
        /// the browser applies its own default for it.
        /// </summary>
        private JsonSerializerSettings GetSerializerSettings()
        {
            return new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
            };
        }

        /// <summary>
        /// Builds the message from the exception text plus the result's description when a result
        /// is present. For example, Text "Uncaught" with Description "ReferenceError: x is not
        /// defined" gives "Javascript error: Uncaught (ReferenceError: x is not defined)".
        /// </summary>
        private static void ThrowJavascriptErrorIfAny(FunctionCallResult functionCallResult)
        {
            if (functionCallResult.ExceptionDetails != null)
            {
                string error = "Javascript error: " + functionCallResult.ExceptionDetails.Text;
                if (functionCallResult.Result != null)
                {
                    error += $" ({functionCallResult.Result.Description})";
                }
                throw new InvalidOperationException(error);
            }
        }

        // Json Structures:

        // Result of EvaluateAsync(...)
        // Json Structure for "Runtime.evaluate" devtols methodcall, see https://microsoftedge.github.io/edgedevtools/ProtocolViewer
        public class Context
        {
            public AuxData AuxData { get; set; }
            public int Id { get; set; }
            public string Name { get; set; }
            public string Origin { get; set; }
            public string UniqueId { get; set; }
        }

        public class ExecutionContextCreatedEventArgs : EventArgs
        {
            public Context Context { get; set; }
        }

        public class RemoteObject
        {
            public string Type { get; set; }

            public string Subtype { get; set; }

            public string ClassName { get; set; }

            /// <summary>
            /// Holds the evaluated value as JSON data; it is filled only because ReturnByValue is
            /// sent as true.
            /// </summary>
            public object Value { get; set; }

            public string UnserializableValue { get; set; }

            public string Description { get; set; }

            public string ObjectId { get; set; }
        }

        /// <summary>
        /// Its presence in a reply is the only signal the code uses to treat the evaluation as
        /// failed.
        /// </summary>
        public class ExceptionDetails
        {
            public int ExceptionId { get; set; }
            public string Text { get; set; }
            public int LineNumber { get; set; }
            public int ColumnNumber { get; set; }
            public string ScriptId { get; set; }
            public string Url { get; set; }
            public int? ExecutionContextId { get; set; }
        }

        public class FunctionCallResult
        {
            public RemoteObject Result { get; set; }

            public ExceptionDetails ExceptionDetails { get; set; }
        }

        // Parameters that will go into EvaluateAsync
        public class EvaluateAsyncParameters
        {
            public string Expression { get; set; }
            public string ObjectGroup { get; set; }
            public bool? Silent { get; set; }
            public int? ContextId { get; set; }
            /// <summary>
            /// Defaults to true so the reply carries the value itself instead of only a remote
            /// object reference.
            /// </summary>
            public bool? ReturnByValue { get; set; } = true;
            public bool? UserGesture { get; set; }
            /// <summary>
            /// Defaults to true so an expression that yields a promise is answered with the settled
            /// value.
            /// </summary>
            public bool? AwaitPromise { get; set; } = true;
        }

        /// <summary>
        /// Mirrors the auxData object of an execution context; the shown code only declares it.
        /// </summary>
        public class AuxData
        {
            // "frameId":"5A69048D5E8E2F85289C5ED00F0AD065","isDefault":true,"type":"default"
            public string FrameId { get; set; }
            public bool IsDefault { get; set; }
            public string Type { get; set; }
        }
    }
}
