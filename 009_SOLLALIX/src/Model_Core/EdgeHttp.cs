/*
 * Provides HTTP access to a remote server behind the IEdgeFolder interface. Requests are built as
 * HttpKeyValue form bags. CreateUrl turns each bag into a URL of base, controller, language,
 * action and an optional query segment, and PostDataAsync posts it as a URL-encoded form over a
 * new HttpClient from CreateHttpClient. Response bodies pass through MemoryStreamAsync into
 * stream, XML, JSON or sector-table parsers, and an "Err" reply becomes a NodeException.
 * Synchronous members run the async ones on Task.Run and block on Result. Most failures are
 * reported through GearModelCore.ShowException and reach callers as null, default or false, while
 * progress goes to an optional NodeCommand attached with SetProgress.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace SOLLALIX.Model_Core
{
    using Axis_Data;
    using Model_AppXml;
    using Model_Collection;
    using Model_Command;
    using Model_Const;
    using Model_Exception;
    using Model_Xml;

    // Edge Http Connector
    // Esta clase utiliza el Framework HttpClient de la plataforma para el manejo de solicitudes a traves de sockets http
    public class EdgeHttp : IEdgeFolder
    {
        #region constantes
        /// <summary>
        /// Source label passed to ShowException for failures caught in this class, next to the name
        /// of the failing method.
        /// </summary>
        private const string Name = "EdgeHttp";
        private const string c_secure = "https";
        #endregion
        #region propiedades
        /// <summary>
        /// URL of the most recent form post; PostDataAsync overwrites it on every call, so it only
        /// reflects the last post started.
        /// </summary>
        public string atAddress { get; private set; }
        /// <summary>
        /// Set only by the constructor and always ends with a slash when set, so CreateUrl can
        /// append the controller directly; it stays null when the constructor gets an empty base
        /// URL.
        /// </summary>
        public string atBaseUrl { get; private set; }
        /// <summary>
        /// Becomes true only when InitProxy finds a proxy server setting; CreateHttpClient copies
        /// it into each handler's UseProxy.
        /// </summary>
        private bool atUseProxy { get; set; }
        private string atLang { get; set; }
        /// <summary>
        /// Optional progress sink, null until SetProgress is called and again after Close; while it
        /// is null every progress call does nothing.
        /// </summary>
        private NodeCommand ndCommand { get; set; }
        #endregion
        #region Progress
        /// <summary>
        /// Stores the upper bound of the progress range under the "ValueMaxAsync" key; DownloadFile
        /// passes the content length, or -1 when the length is unknown.
        /// </summary>
        private void ProgressMax(double parMaxValue)
        {
            if (ndCommand != null)
                ndCommand.SetValue("ValueMaxAsync", parMaxValue);
        }

        /// <summary>
        /// Forwards a message and a current value; the null check lets every method report progress
        /// whether or not a command is attached.
        /// </summary>
        private void ProgressMsg(string parMsg, double parValue)
        {
            if (ndCommand != null)
                ndCommand.ProgressMsg(parMsg, parValue);
        }
        #endregion
        #region Block test

        // Test uxform out
        public RawXml UxTest(string parStorage, string parSessionId, string parContent)
        {
            HttpKeyValue objKeyValue;
            RawXml retValue = null;

            try
            {
                // Builds a rest-controller uxform request that carries storage and session ids and
                // the content as GearAux.ParseHexa applied to its UTF-8 bytes.
                objKeyValue = new HttpKeyValue();
                objKeyValue.Init(sollalix_Controller.rest, atLang, sollalix_WebAction.uxform);
                objKeyValue.Add("StorageId", parStorage);
                objKeyValue.Add("SessionId", parSessionId);
                objKeyValue.Add("FileHexa", GearAux.ParseHexa(GearAux.UTF8Bytes(parContent)));

                // PostToStreamAsync runs on a pool task, and Result blocks this thread until the
                // response stream, or null after a failed post, is available for parsing.
                Task<Stream> doTask = Task.Run(() => { return PostToStreamAsync(objKeyValue); });
                if (doTask != null)
                {
                    retValue = GearXml.ParseStream(doTask.Result);
                    // A root node named "Err" is the server's error reply; it is rethrown as
                    // NodeException so the first handler reports it under the name and function
                    // the node carries.
                    if (retValue.atNodeName.Equals("Err"))
                        throw new NodeException(retValue);
                }
            }
            catch (NodeException ex)
            {
                // Both handlers clear the result, so callers receive null on any failure rather
                // than an exception.
                retValue = null;
                GearModelCore.ShowException(ex, ex.atName, ex.atFunction);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "UxTest");
            }
            return retValue;
        }

        // Call rest server
        public T RestAction<T>(sollalix_WebAction parAction) where T : RawXml
        {
            // Passes an empty query string, so CreateUrl builds the URL without a trailing query
            // segment.
            return RestAction<T>(parAction, "");
        }
        public T RestAction<T>(sollalix_WebAction parAction, string parQueryString) where T : RawXml
        {
            HttpKeyValue objKeyValue;
            T retValue;

            retValue = default(T);

            try
            {
                objKeyValue = new HttpKeyValue();
                // A non-empty parQueryString becomes the fifth path segment of the URL built by
                // CreateUrl.
                objKeyValue.Init(sollalix_Controller.rest, atLang, parAction, parQueryString);

                Task<Stream> doTask = Task.Run(() => { return PostToStreamAsync(objKeyValue); });
                if (doTask != null)
                {
                    // ParseStream<T> gives the typed result; the "Err" check works because T is
                    // constrained to RawXml.
                    retValue = GearXml.ParseStream<T>(doTask.Result);
                    if (retValue.atNodeName.Equals("Err"))
                        throw new NodeException(retValue);
                }
            }
            catch (NodeException ex)
            {
                retValue = default(T);
                GearModelCore.ShowException(ex, ex.atName, ex.atFunction);
            }
            catch (Exception ex)
            {
                retValue = default(T);
                GearModelCore.ShowException(ex, Name, "RestAction");
            }

            return retValue;
        }

        // Download xlsx file
        public ZipFileXlsx FileExcel(string parFileName)
        {
            // Downloads the file synchronously through GetFileStream and wraps the stream as an
            // xlsx zip; a failed download hands null to ZipFileXlsx.
            return new ZipFileXlsx(GetFileStream(parFileName));
        }

        // Download sectortable 
        internal RawTable ValueTable(HttpKeyValue parRequestForm)
        {
            RawTable retValue;

            try
            {
                // Fetches the whole sector, returns its first table and removes that table from
                // the sector, so the caller gets it on its own. If the sector is null, indexing it
                // throws and the catch returns null.
                Task<SectorRawTable> doTask = Task.Run(() => { return WebSectorTable(parRequestForm); });
                if (doTask == null)
                    return null;

                retValue = doTask.Result[0];
                doTask.Result.Delete(0);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "ValueTable");
            }
            return retValue;
        }

        internal SectorRawTable WebSectorTable(HttpKeyValue parRequestForm)
        {
            SectorRawTable retValue = null;

            try
            {
                // Reports the base URL at value 0, then posts and parses; a failed post gives a
                // null response, which ParseSectorTable turns into a null sector.
                ProgressMsg(atBaseUrl + " ...", 0);
                Task<HttpResponseMessage> doTask = Task.Run(() => { return PostDataAsync(parRequestForm); });

                if (doTask != null)
                    retValue = ParseSectorTable(doTask.Result);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "WebSectorTable");
            }
            return retValue;
        }

        //--- Protocol Functions
        // Get Json from url and return rawxml from argument type
        public RawXml GetJSon(string parUrl)
        {
            HttpRequestMessage objRequestMessage;
            Task<HttpResponseMessage> objResponse;
            RawXml retValue = null;
            JSonParser objJSoparser;
            Task<Stream> objStream;
            HttpClient objClient = null;

            try
            {
                // Create and configure Http Client
                objClient = CreateHttpClient(true);
                // CreateHttpClient returns null when handler setup throws, and then nothing is
                // sent.
                if (objClient == null) return retValue;

                //Create auxiliar vars
                ProgressMsg(parUrl + " ...", 0);
                // Create and send request message and parse data
                objRequestMessage = new HttpRequestMessage(HttpMethod.Get, parUrl);
                // The request is sent on a pool task; objResponse.Result then blocks until the
                // response arrives. MemoryStreamAsync reads the body only for a success status,
                // otherwise the parser receives null.
                objResponse = Task.Run(() => { return objClient.SendAsync(objRequestMessage); });
                if (objResponse != null)
                {
                    objStream = Task.Run(() => { return MemoryStreamAsync(objResponse.Result); });
                    // Parse Json Data
                    objJSoparser = new JSonParser();
                    // When the parser cannot initialise on the stream, null is returned and the
                    // closing progress reset is skipped.
                    if (!objJSoparser.Init(objStream.Result)) return retValue;
                    retValue = objJSoparser.ParseAttributes();
                }
                ProgressMsg("", 0);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "GetJSon");
            }
            finally
            {
                // Cancels anything still pending on the client whether parsing succeeded, returned
                // early or threw.
                if (objClient != null) objClient.CancelPendingRequests();
            }

            return retValue;
        }

        // Download Xml File and parse to generic object
        public T GetFileXml<T>(string parFileName)
        {
            T retValue;

            // Starts as default(T), so a failed download or parse gives null for reference types;
            // unlike RestAction, no "Err" check is made on the parsed result.
            retValue = default(T);
            try
            {
                Stream objMemory = GetFileStream(parFileName);
                if (objMemory != null)
                    retValue = GearXml.ParseStream<T>(objMemory);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "GetFileStream");
            }

            return retValue;
        }

        public RawXml GetFileXml(string parFileName)
        {
            // Untyped variant that returns the parsed RawXml, or null when the download or the
            // parse fails.
            RawXml retValue = null;

            try
            {
                Stream objMemory = GetFileStream(parFileName);
                if (objMemory != null)
                    retValue = GearXml.ParseStream(objMemory);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "GetFileStream");
            }

            return retValue;
        }

        // Download Table from File Data system by FileType
        public RawTable ValueTable(string parFileName)
        {
            RawTable retValue;

            try
            {
                // Sends the file name with the filestream action, so the reply is parsed as a
                // sector whose first table is returned.
                HttpKeyValue objRequestForm = RequestFileForm(sollalix_WebAction.filestream, parFileName);
                retValue = ValueTable(objRequestForm);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "ValueTable");
            }

            return retValue;
        }

        // Download File Data from system by FileType
        public Stream GetFileStream(string parFileName)
        {
            HttpKeyValue objRequestForm;
            Stream retValue = null;

            try
            {
                objRequestForm = RequestFileForm(sollalix_WebAction.filestream, parFileName);
                // Blocks on the post task; the stream is what MemoryStreamAsync produced, or null
                // on a non-success status or a failed post.
                retValue = Task<Stream>.Run(() => { return PostToStreamAsync(objRequestForm); }).Result;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "GetFileStream");
            }

            return retValue;
        }

        //---- Private Functions
        private HttpKeyValue RequestFileForm(sollalix_WebAction parAction, string parFileParam)
        {
            // For the filelist action the parameter is sent as "FileExtensionList", for every
            // other action as "FileName"; FolderListAsync uses the first form and the file
            // download methods use the second.
            HttpKeyValue retValue;

            try
            {
                retValue = new HttpKeyValue();
                retValue.Init(sollalix_Controller.rest, atLang, parAction);
                if (parAction == sollalix_WebAction.filelist)
                    retValue.Add("FileExtensionList", parFileParam);
                else
                    retValue.Add("FileName", parFileParam);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "RequestFileForm");
            }
            return retValue;
        }

        // Create Url from HttpRequestForm bag
        internal string CreateUrl(HttpKeyValue parKeyValue)
        {
            // With base "B/", controller C, language L and action A, an empty query gives
            // "B/C/L/A" and a query Q gives "B/C/L/A/Q"; the query is inserted as it stands,
            // without escaping.
            string retValue = parKeyValue.atQueryString;
            if (GearAux.Length(retValue) == 0)
                retValue = string.Format("{0}{1}/{2}/{3}", atBaseUrl, parKeyValue.atController, parKeyValue.atLang, parKeyValue.atWebAction);
            else
                retValue = string.Format("{0}{1}/{2}/{3}/{4}", atBaseUrl, parKeyValue.atController, parKeyValue.atLang, parKeyValue.atWebAction, retValue);

            return retValue;
        }

        // Create and return Http Client 
        internal HttpClient CreateHttpClient(bool parSecure)
        {
            // Each call builds a new handler and client; parSecure only decides whether the
            // certificate callback is attached.
            HttpClientHandler ClientHandler;
            HttpClient retValue;

            try
            {
                //Create and config handler
                ClientHandler = new HttpClientHandler();
                // UseProxy follows the InitProxy result, while Proxy is the process-wide default
                // proxy, which InitProxy may have replaced.
                ClientHandler.UseProxy = atUseProxy;
                // The handler sends the default credentials, and PreAuthenticate sends them on
                // later requests once a server has asked for authentication.
                ClientHandler.UseDefaultCredentials = true;
                // Deflate and GZip bodies are decompressed by the handler, so callers read plain
                // content.
                ClientHandler.AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip;
                ClientHandler.Proxy = System.Net.WebRequest.DefaultWebProxy;
                ClientHandler.PreAuthenticate = true;
                if (parSecure)
                    ClientHandler.ServerCertificateCustomValidationCallback += CertificateCallBack;

                //Create and config client
                retValue = new HttpClient(ClientHandler);
                // Every request from this client carries this fixed User-Agent header.
                retValue.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; WOW64; Trident / 6.0)");
            }
            catch (Exception ex)
            {
                // Callers such as GetJSon and GetJSonAsync test for this null before sending
                // anything.
                retValue = null;
                GearModelCore.ShowException(ex, Name, "CreateHttpClient");
            }

            return retValue;
        }

        /// <summary>
        /// Null or non-XML responses give null; otherwise the body is loaded as a SectorRawTable
        /// named "WebDataSet".
        /// </summary>
        private SectorRawTable ParseSectorTable(HttpResponseMessage parResponse)
        {
            SectorRawTable retValue;

            try
            {
                // IsResponseXml also covers a null response, so a failed post reaches this point
                // and returns null here.
                if (!IsResponseXml(parResponse))
                    return null;

                Task<SectorRawTable> doTask = Task.Run(() => { return SectorTableAsync(parResponse); });
                if ((retValue = doTask.Result) == null)
                    return null;

                RawTable objTable = doTask.Result[0];
                // An error reply arrives as a first table named "Err", matched in any case. Its
                // first row holds the message, source name and function in that order; these are
                // reported and the whole result is discarded.
                if (objTable.atName.Equals(("Err"), StringComparison.CurrentCultureIgnoreCase))
                {
                    // The row values are copied into a string array; CopyTo throws when any value
                    // is not a string or null, and the catch below then reports that instead.
                    object[] arObject = objTable[0].ArrayValue();
                    string[] arValue = new string[arObject.Length];
                    arObject.CopyTo(arValue, 0);
                    GearModelCore.ShowException(new Exception(arValue[0]), arValue[1], arValue[2]);
                    retValue = null;
                }
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "ParseSectorTable");
            }
            return retValue;
        }

        private bool IsResponseXml(HttpResponseMessage parResponse)
        {
            bool retValue = false;
            MediaTypeHeaderValue objTypeHeader;

            try
            {
                // Only the exact media type "text/xml" counts as XML. Another type gives false
                // silently, and a missing Content-Type gives false with a progress message.
                if (parResponse == null)
                {
                    ProgressMsg("Null Response Received", 0);
                    return retValue;
                }

                objTypeHeader = parResponse.Content.Headers.ContentType;
                if (objTypeHeader != null)
                    retValue = objTypeHeader.MediaType.Equals("text/xml");
                else
                    ProgressMsg("IsResponseXml Error: Invalid Header content", 0);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "IsResponseXml");
            }
            return retValue;
        }

        /// <summary>
        /// Accepts the certificate only when sslPolicyErrors is None; any chain, name or
        /// availability error rejects it.
        /// </summary>
        private bool CertificateCallBack(Object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            bool retValue = false;

            retValue = sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            return retValue;
        }

        #endregion
        #region Async Functions
        /// <summary>
        /// Posts to parUrl as given, without CreateUrl. The form has one string part per key of
        /// parKeyValue plus the file loaded into memory, and the result is whether the status was a
        /// success; any exception gives false.
        /// </summary>
        public async Task<bool> MultipartFormUpload(string parUrl, IKeyValue parKeyValue, string parFileField, string parFileName)
        {
            bool retValue = false;
            MultipartFormDataContent objMultipartForm;
            try
            {
                //create an MultipartFormDataContent and add a file with the document and filename
                objMultipartForm = new MultipartFormDataContent();
                MemoryStream objMemStream = await GearPath.OpenBinStreamAsync(parFileName);

                // Only MediaType changes, so the boundary parameter that MultipartFormDataContent
                // put in the header is kept.
                objMultipartForm.Headers.ContentType.MediaType = "multipart/form-data";
                foreach (string strKey in parKeyValue.ArrayKey())
                    objMultipartForm.Add(new StringContent(parKeyValue.ValueStr(strKey)), strKey);

                // The file part carries parFileName both as its source and as its filename,
                // exactly as passed.
                objMultipartForm.Add(new StreamContent(objMemStream), parFileField, parFileName);

                // Send an Http Client request
                HttpResponseMessage objResponse = await CreateHttpClient(true).PostAsync(parUrl, objMultipartForm);
                retValue = objResponse.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "MultipartFormUpload");
            }
            return retValue;
        }

        // Download a file from http url
        public async Task<bool> DownloadFile(string parUrl, string parFileName)
        {
            // Writes the body to parFileName plus ".tmp" and renames it only after the whole body
            // is written, so an interrupted download leaves no file under the final name.
            bool retValue = false;
            long lTotalRead = 0;
            byte[] arBuffer;
            string strFileTmp;

            try
            {
                // Delete if exists local files
                strFileTmp = parFileName + ".tmp";
                // Both the temp file and the target are deleted first, so the rename below does
                // not meet an existing file.
                if (GearPath.FileExists(strFileTmp))
                    GearPath.FileDelete(strFileTmp);
                if (GearPath.FileExists(parFileName))
                    GearPath.FileDelete(parFileName);

                // Start Http Request
                using (HttpResponseMessage objResponse = await CreateHttpClient(true).GetAsync(parUrl, HttpCompletionOption.ResponseHeadersRead))
                {
                    // A non-success status throws here; the catch reports it and the method
                    // returns false.
                    objResponse.EnsureSuccessStatusCode();
                    // A response without a Content-Length header sets the maximum to -1.
                    ProgressMax(objResponse.Content.Headers.ContentLength ?? -1);
                    using (Stream ReadStream = await objResponse.Content.ReadAsStreamAsync())
                    {
                        // The temp file is opened exclusively, and the using blocks close it
                        // before the rename.
                        using (Stream FileStream = new FileStream(strFileTmp, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            //Get the Http Content stream in chunks until EOF
                            arBuffer = new byte[8192];
                            // Reads up to 8192 bytes at a time until ReadAsync returns 0 at end of
                            // stream. Each chunk is written and the running total reported; a
                            // 20000-byte body read in full chunks reports 8192, 16384 and 20000.
                            for (int iRead; (iRead = await ReadStream.ReadAsync(arBuffer, 0, arBuffer.Length)) > 0;)
                            {
                                await FileStream.WriteAsync(arBuffer, 0, iRead);
                                lTotalRead += iRead;
                                ProgressMsg(parUrl, lTotalRead);
                            }
                        }
                    }

                    // Remname local Temporal file to local file
                    retValue = GearPath.FileRename(strFileTmp, parFileName);
                }
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "DownloadFile");
            }
            return retValue;
        }

        // Request Json Data
        public async Task<RawXml> GetJSonAsync(string parUrl)
        {
            // Async counterpart of GetJSon; it awaits instead of blocking, reports failures under
            // its own name and does not cancel the client afterwards.
            RawXml retValue = null;
            JSonParser objJSoparser;
            HttpClient objClient = null;

            try
            {
                objClient = CreateHttpClient(true);
                if (objClient == null) return retValue;

                //Create auxiliar vars
                ProgressMsg(parUrl + " ...", 0);
                // Create and send request message and parse data
                HttpRequestMessage objRequestMessage = new HttpRequestMessage(HttpMethod.Get, parUrl);
                // A non-success status gives a null stream from MemoryStreamAsync, and that null
                // goes to JSonParser.Init.
                HttpResponseMessage objResponse = await objClient.SendAsync(objRequestMessage);
                if (objResponse != null)
                {
                    Stream objStream = await MemoryStreamAsync(objResponse);
                    // Parse Json Data
                    objJSoparser = new JSonParser();
                    if (!objJSoparser.Init(objStream)) return retValue;
                    retValue = objJSoparser.ParseAttributes();
                }
                ProgressMsg("", 0);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "GetJSonAsync");
            }
            return retValue;
        }

        // Get byte from http request
        public async Task<byte[]> GetByteArrayAsync(string parUrl, double parProgress)
        {
            byte[] retValue = null;
            try
            {
                // parProgress is only the value reported with the starting message;
                // GetFromUrlAsync returns null on a non-success status or an error, so the result
                // is null then.
                ProgressMsg(parUrl + " ...", parProgress);
                // Get memory stream from url
                HttpResponseMessage objResponse = await GetFromUrlAsync(parUrl);
                if (objResponse != null)
                    retValue = await objResponse.Content.ReadAsByteArrayAsync();
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "GetByteArrayAsync");
            }
            return retValue;
        }

        // Get Xml Raw data from Url
        public async Task<T> GetXmlUrlAsync<T>(string parUrl)
        {
            T retValue;

            try
            {
                ProgressMsg(parUrl + " ...", 0);
                HttpResponseMessage objResponse = await GetFromUrlAsync(parUrl);
                // Same flow as RawXmlAsync but with a GET to a full URL; a null or non-XML
                // response gives default(T).
                if (!IsResponseXml(objResponse))
                    return default(T);

                ProgressMsg("Reading Xml File...", 0);
                RawXml objRawXml = new RawXml(GearXml.XmlNodeContent(await objResponse.Content.ReadAsStringAsync()));

                // This NodeException is caught by the general handler below, so it is reported
                // under GetXmlUrlAsync rather than the name and function the node carries.
                if (objRawXml.atNodeName == "Err")
                    throw new NodeException(objRawXml);

                // The body text goes through GearXml.XmlNodeContent into a RawXml, which
                // CreateRawXml<T> turns into the requested type.
                retValue = GearReflection.CreateRawXml<T>(objRawXml);
                ProgressMsg("Success", 0);
            }
            catch (Exception ex)
            {
                retValue = default(T);
                GearModelCore.ShowException(ex, Name, "GetXmlUrlAsync");
            }
            return retValue;
        }

        // Http Request between http and decode xml file
        async Task<HttpResponseMessage> GetFromUrlAsync(string parUrl)
        {
            // Returns the response only for a success status; otherwise it reports the numeric
            // status and reason, for example "Error: 404, Not Found", and returns null.
            HttpResponseMessage objResponse;

            try
            {
                HttpClient hcClient = CreateHttpClient(true);
                
                // Make request Message Asynchronusly
                objResponse = await hcClient.GetAsync(parUrl);
                if (!objResponse.IsSuccessStatusCode)
                {
                    ProgressMsg(string.Format("Error: {0}, {1}", (int)objResponse.StatusCode, objResponse.ReasonPhrase), 0);
                    return null;
                }
                ProgressMsg(parUrl + " ...", 0);
            }
            // Catch NodeException
            catch (NodeException ex)
            {
                objResponse = null;
                GearModelCore.ShowException(ex, ex.atName, ex.atFunction);
            }
            // Catch Network exceptions
            catch (HttpRequestException ex)
            {
                objResponse = null;
                // A send failure whose inner WebException has exactly this message returns null
                // without a report; any other HttpRequestException is reported.
                System.Net.WebException nwEx = ex.InnerException as System.Net.WebException;
                if (nwEx != null && nwEx.Message == "The underlying connection was closed: An unexpected error occurred on a send.")
                    return objResponse;

                GearModelCore.ShowException(ex, Name, "GetFromUrlAsync");
            }
            // Catch Other exceptions
            catch (Exception ex)
            {
                objResponse = null;
                GearModelCore.ShowException(ex, Name, "GetFromUrlAsync");
            }
            return objResponse;
        }

        /// <summary>
        /// Posts the applist action to the rest controller and types the XML reply as SectorFile;
        /// null on any failure.
        /// </summary>
        public async Task<SectorFile> HyperAppList()
        {
            HttpKeyValue objRequestForm;
            SectorFile retValue;

            try
            {
                objRequestForm = new HttpKeyValue();
                objRequestForm.Init(sollalix_Controller.rest, atLang, sollalix_WebAction.applist);
                retValue = await RawXmlAsync<SectorFile>(objRequestForm);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "HyperAppList");
            }
            return retValue;
        }

        public async Task<SectorFile> FolderListAsync(string parFilterExtension)
        {
            HttpKeyValue objRequestForm;
            SectorFile retValue;

            try
            {
                // The extension filter is sent as "FileExtensionList", because RequestFileForm
                // treats filelist differently from other actions.
                objRequestForm = RequestFileForm(sollalix_WebAction.filelist, parFilterExtension);
                retValue = await RawXmlAsync<SectorFile>(objRequestForm);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "FolderListAsync");
            }
            return retValue;
        }

        // Download xlsx file
        public async Task<ZipFileXlsx> FileExcelAsync(string parFileName)
        {
            // Async counterpart of FileExcel; a failed download again hands null to ZipFileXlsx.
            return new ZipFileXlsx(await FileStreamAsync(parFileName));
        }

        // Get Raw Data from file
        public async Task<byte[]> ValueBinaryAsync(string parFileName)
        {
            byte[] retValue = null;
            try
            {
                // ToArray copies the whole buffer regardless of the stream's Position.
                MemoryStream msRawData = await FileStreamAsync(parFileName);
                if (msRawData != null)
                    retValue = msRawData.ToArray();
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "ValueBinaryAsync");
            }
            return retValue;
        }

        // Download File Data from system by FileType
        public async Task<MemoryStream> FileStreamAsync(string parFileName)
        {
            HttpKeyValue objRequestForm;
            MemoryStream retValue = null;

            try
            {
                ProgressMsg(string.Format("Downloading File: {0} ...", parFileName), 0);
                objRequestForm = RequestFileForm(sollalix_WebAction.filestream, parFileName);
                // The cast requires the content stream to be a MemoryStream: a null stream casts
                // to null, and another stream type throws, which the catch turns into null.
                retValue = (MemoryStream)await PostToStreamAsync(objRequestForm);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "FileStreamAsync");
            }

            return retValue;
        }

        // Test connection
        internal async Task<bool> TestConnAsync()
        {
            // Posts the ready action to the app controller; the null-conditional turns a failed
            // post, which gives a null response, into false.
            HttpKeyValue objKeyValue = new HttpKeyValue();
            objKeyValue.Init(sollalix_Controller.app, atLang, sollalix_WebAction.ready);
            return (await PostDataAsync(objKeyValue))?.IsSuccessStatusCode == true;
        }

        // ---------------------------  Private Async Functions
        private async Task<Stream> PostToStreamAsync(HttpKeyValue parHttpForm)
        {
            Stream retValue = null;

            try
            {
                // Reports the base URL, then posts; a null response or a non-success status gives
                // a null stream.
                ProgressMsg(atBaseUrl + " ...", 0);
                //Send Async Request and get response message
                HttpResponseMessage objResponse = await PostDataAsync(parHttpForm);
                if (objResponse != null)
                    retValue = await MemoryStreamAsync(objResponse);
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "PostToStreamAsync");
            }

            return retValue;
        }

        private async Task<T> RawXmlAsync<T>(HttpKeyValue parKeyValue)
        {
            T retValue;

            try
            {
                ProgressMsg(atBaseUrl + " ...", 0);
                //Send Async Request and get response message
                HttpResponseMessage objResponse = await PostDataAsync(parKeyValue);
                // A non-success status returns default(T) silently, with nothing reported.
                if (!objResponse.IsSuccessStatusCode)
                    return default(T);

                // Parse response message
                if (!IsResponseXml(objResponse))
                    return default(T);

                ProgressMsg("Reading Xml File...", 0);
                RawXml objRawXml = new RawXml(GearXml.XmlNodeContent(await objResponse.Content.ReadAsStringAsync()));

                if (objRawXml.atNodeName == "Err")
                    throw new NodeException(objRawXml);

                retValue = GearReflection.CreateRawXml<T>(objRawXml);
                ProgressMsg("Success", 0);
            }
            catch (NodeException nEx)
            {
                retValue = default(T);
                // Server-side errors are reported with the name and function carried in the "Err"
                // node.
                GearModelCore.ShowException(nEx, nEx.atName, nEx.atFunction);
            }
            catch (Exception ex)
            {
                retValue = default(T);
                GearModelCore.ShowException(ex, Name, "RawXmlAsync");
            }
            return retValue;
        }

        private async Task<HttpResponseMessage> PostDataAsync(HttpKeyValue parHttpForm)
        {
            HttpResponseMessage retValue;

            try
            {
                // Create request message
                HttpClient hcClient = CreateHttpClient(true);
                // The form fields come from ArrayHttpPost and are URL-encoded into the body.
                FormUrlEncodedContent fuCodeContent = new FormUrlEncodedContent(parHttpForm.ArrayHttpPost());
                // Make request Message Asynchronusly
                atAddress = CreateUrl(parHttpForm);
                retValue = await hcClient.PostAsync(atAddress, fuCodeContent);
                ProgressMsg(atBaseUrl + " ... Connected", 0);
            }
            catch (Exception ex)
            {
                retValue = null;
                GearModelCore.ShowException(ex, Name, "PostDataAsync");
            }
            return retValue;
        }

        async Task<SectorRawTable> SectorTableAsync(HttpResponseMessage parResponse)
        {
            SectorRawTable retValue = null;

            try
            {
                // A null response gives a null sector; otherwise the body is loaded as a
                // SectorRawTable named "WebDataSet".
                if (parResponse != null)
                {
                    Stream objMemory = await MemoryStreamAsync(parResponse);
                    retValue = new SectorRawTable("WebDataSet", objMemory);
                }
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "SectorTableAsync");
            }
            return retValue;
        }

        async Task<Stream> MemoryStreamAsync(HttpResponseMessage parResponse)
        {
            Stream retValue = null;

            try
            {
                // Only success-status bodies are read; any other status gives null without a
                // progress message.
                if (parResponse.IsSuccessStatusCode)
                    retValue = await parResponse.Content.ReadAsStreamAsync();
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "MemoryStreamAsync");
            }
            return retValue;
        }
        #endregion
        #region Miembros de la Interfaz IFolderItem
        /// <summary>
        /// The base URL, with its trailing slash, serves as this folder's path.
        /// </summary>
        public string atPath { 
            get { return atBaseUrl; } }
        #endregion
        #region Miembros de la interfaz IEdgeFolder
        // Return byte[] data
        public byte[] ValueBinary(string parFileName)
        {
                // A null stream from ValueStream gives a null array.
                return ValueStream(parFileName)?.ToArray();
        }

        // Read file to download service
        public MemoryStream ValueStream(string parFileName)
        {
            MemoryStream retValue = null;

            try
            {
                Stream objStream = GetFileStream(parFileName);
                if (objStream == null) return null;

                // A MemoryStream is returned as it is; any other stream is copied into a new
                // MemoryStream and rewound to position 0, so reading starts at the first byte.
                if (objStream is MemoryStream)
                    retValue = (MemoryStream)objStream;
                else
                {
                    retValue = new MemoryStream();
                    objStream.CopyTo(retValue);
                    retValue.Position = 0;
                }
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "ValueStream");
            }
            return retValue;
        }

        // Read AppXml file
        public RawXml ValueXml(string parKey)
        {
            return null;
        }

        // Set Command Progress
        public void SetProgress(NodeCommand parCommand)
        {
            // Attaches the command that receives every later progress message and maximum; Close
            // detaches it.
            ndCommand = parCommand;
        }
        #endregion
        #region Constructor, Destructor y Utilidades
        /// <summary>
        /// ServicePointManager.SecurityProtocol is process-wide, so creating any instance sets TLS
        /// 1.0, 1.1 and 1.2 for every connection in the process that uses that setting.
        /// </summary>
        public EdgeHttp(string parBaseUrl, string parLang, FileUser parUser)
        {
            // Enable TLS (.NET refuses SSL3)
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | 
                System.Net.SecurityProtocolType.Tls11 | 
                System.Net.SecurityProtocolType.Tls12;

            // Initializing variables
            if (parBaseUrl.Length > 0)
            {
                // A base URL of "B" is stored as "B/", and one that already ends in "/" is kept
                // unchanged.
                atBaseUrl = parBaseUrl;
                if (!atBaseUrl.EndsWith("/"))
                    atBaseUrl = atBaseUrl + "/";
            }
            atLang = parLang;

            InitProxy(parUser);
            // End constructor
        }

        /// <summary>
        /// An empty setting or "(none)" means no proxy and returns true with atUseProxy left false.
        /// "(defaultproxy)" keeps the system default proxy, and any other value becomes the address
        /// of a new default WebProxy. Both proxy cases change process-wide settings.
        /// </summary>
        private bool InitProxy(FileUser parUser)
        {
            bool retValue = false;
            string strValue;

            try
            {
                // Check for proxy access need
                strValue = parUser.atProxyServer;
                if (GearAux.Length(strValue) == 0 || GearAux.IsEqualStr(strValue, "(none)"))
                    return true;

                atUseProxy = true;
                // Setting proxy defaults
                if (!GearAux.IsEqualStr(strValue, "(defaultproxy)"))
                    System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy(strValue);

                // Set Credentials Policy
                System.Net.AuthenticationManager.CredentialPolicy = new ProxyCredentials();
                // The user's proxy name and password go on the default proxy, which every handler
                // from CreateHttpClient uses as its Proxy.
                System.Net.WebRequest.DefaultWebProxy.Credentials = new System.Net.NetworkCredential(parUser.atProxyUser, parUser.atProxyPass);
                retValue = true;
            }
            catch (Exception ex)
            {
                GearModelCore.ShowException(ex, Name, "InitProxy");
            }
            return retValue;
        }

        // Destructor
        public virtual void Close()
        {
            // Only detaches the progress command; the instance stays usable, without progress
            // reporting.
            ndCommand = null;
        }

        public static Uri DefaultProxySettings(string parUrl)
        {
            // Asks the process-wide default proxy which URI it would use for parUrl.
            return System.Net.WebRequest.DefaultWebProxy.GetProxy(new Uri(parUrl));
        }

        private class ProxyCredentials : System.Net.ICredentialPolicy
        {
            /// <summary>
            /// Returns true for every challenge, so credentials are always offered under the policy
            /// InitProxy installs.
            /// </summary>
            bool System.Net.ICredentialPolicy.ShouldSendCredential(Uri challengeUri, System.Net.WebRequest request, System.Net.NetworkCredential credential, System.Net.IAuthenticationModule authenticationModule)
            { return true; }
        }
        #endregion
    }
}
