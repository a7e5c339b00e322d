using BestHTTP;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Static helpers over BestHTTP. In BestHTTP, Finished means a response arrived, whatever its
/// status code, so error-status bodies also take the success path.
/// </summary>
public class TTWebApi {

    private static readonly RenmeTec.Logger Logger = new RenmeTec.Logger("TTWebApi");

    /// <summary>
    /// failCb runs when parsing throws or yields null, for example on a literal null body. A
    /// missing Required.Always field throws here and so also ends in failCb.
    /// </summary>
    private static void HandleStandardJsonResponse<TA>(HTTPRequest req, HTTPResponse resp, Action<TA> successCb, Action failCb) {
        TA respData = default(TA);
        try {
            respData = JsonConvert.DeserializeObject<TA>(resp.DataAsText);
        } catch (System.Exception e) {
            Logger.Error("Failed to parse JSON response from " + req.CurrentUri + ": " + e.Message);
            if (!string.IsNullOrEmpty(resp.DataAsText)) {
                // Logs at most the first 100 characters of the body.
                Logger.Error("Bad JSON from " + req.CurrentUri + ": " + resp.DataAsText.Substring(0, Math.Min(100, resp.DataAsText.Length)));
            }
            Logger.Exception(e);
        }
        if (respData == null) {
            failCb();
        } else {
            successCb(respData);
        }
    }

    /// <summary>
    /// Calls out to a REST API that accepts and returns JSON
    /// </summary>
    public static void Call<TQ, TA>(string url, TQ requestObject, Action<TA> successCallback, Action failureCallback, int numRetries = 0) {
        var payloadString = JsonConvert.SerializeObject(requestObject);

        var payload = Encoding.UTF8.GetBytes(payloadString);
        var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };

        Call(url, payload, headers, successCallback, failureCallback, numRetries);
    }

    /// <summary>
    /// The request is always sent as a POST.
    /// </summary>
    public static void Call<TA>(string url, byte[] payload, IDictionary<string, string> headers, Action<TA> successCallback, Action failureCallback, int numRetries = 0) {
        // Forwarding to post is exact in functionality. Call also implies that the method is also assumed to be using JSON.
        Post(url, payload, headers, successCallback, failureCallback, numRetries);
    }

    /// <summary>
    ///  GET request with JSON response handling
    /// </summary>
    public static void Get<TA>(string url, Action<TA> successCallback, Action failureCallback, int numRetries = 0) {
        Request(BestHTTP.HTTPMethods.Get, url, null, null, successCallback, failureCallback, numRetries);
    }

    /// <summary>
    ///     General purpose web API POST method with JSON response handling
    /// </summary>
    public static void Post<TA>(string url, byte[] payload, IDictionary<string, string> headers, Action<TA> successCallback, Action failureCallback, int numRetries = 0) {
        Request(BestHTTP.HTTPMethods.Post, url, payload, headers, successCallback, failureCallback, numRetries);
    }

    /// <summary>
    ///  General purpose web API request with JSON response handling
    /// </summary>
    public static void Request<TA>(HTTPMethods method, string url, byte[] payload, IDictionary<string, string> headers, Action<TA> successCallback, Action failureCallback, int numRetries = 0) {
        Request(method, url, payload, headers, (HTTPRequest req, HTTPResponse resp) => {
            HandleStandardJsonResponse<TA>(req, resp, successCallback, failureCallback);
        }, failureCallback, numRetries);
    }

    /// <summary>
    /// Generic GET method
    /// </summary>
    public static void Get(string url, Action<HTTPRequest, HTTPResponse> successCallback, Action failureCallback, int numRetries = 0) {
        Request(BestHTTP.HTTPMethods.Get, url, null, null, successCallback, failureCallback, numRetries);
    }

    /// <summary>
    /// Generic POST method that takes a byte array as payload. This will POST the byte array as the request body.
    /// If you're trying to POST something like form data, there is a Dictionary overload which can submit form data more natively.
    /// </summary>
    public static void Post(string url, IDictionary<string, string> headers, byte[] payload, Action<HTTPRequest, HTTPResponse> successCallback, Action failureCallback, int numRetries = 0) {
        Request(BestHTTP.HTTPMethods.Post, url, payload, headers, successCallback, failureCallback, numRetries);
    }

    /// <summary>
    /// Generic PUT method that takes a byte array as payload. This will PUT the byte array as the request body.
    /// If you're trying to PUT something like form data, there is a Dictionary overload which can submit form data more natively.
    /// </summary>
    public static void Put(string url, IDictionary<string, string> headers, byte[] payload, Action<HTTPRequest, HTTPResponse> successCallback, Action failureCallback, int numRetries = 0) {
        Request(BestHTTP.HTTPMethods.Put, url, payload, headers, successCallback, failureCallback, numRetries);
    }

    /// <summary>
    /// Process sending off an HTTP request and handling the response
    /// </summary>
    public static void Request(HTTPMethods method, string url, byte[] payload, IDictionary<string, string> headers, Action<HTTPRequest, HTTPResponse> successCallback, Action failureCallback, int numRetries = 0) {
        Logger.Debug("Making web " + method + " to " + url);
        // A malformed url throws UriFormatException here, before anything is sent.
        var uri = new Uri(url);

        var request = new HTTPRequest(uri, method, (HTTPRequest req, HTTPResponse resp) => {

            switch (req.State) {
                case HTTPRequestStates.Finished:
                    Logger.Info("Request finished successfully (uri = " + req.CurrentUri + ", retries = " + numRetries + ")");
                    Logger.Debug("Received response: " + resp.DataAsText);

                    successCallback(req, resp);
                    break;
                case HTTPRequestStates.Error:
                    if(req.Exception == null){
                        Logger.Error("Request finished with error (uri = " + req.CurrentUri + ", retries = " + numRetries + ")");
                    }else{
                        Logger.Error("Request finished with exception: " + req.Exception.Message + " (uri = " + req.CurrentUri + ", retries = " + numRetries + ")");
                        Logger.Exception(req.Exception); 
                    }
                    break;
                case HTTPRequestStates.Aborted:
                    Logger.Warning("Request aborted (uri = " + req.CurrentUri + ", retries = " + numRetries + ")");
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                    Logger.Error("Connection timed out (uri = " + req.CurrentUri + ", retries = " + numRetries + ")");
                    break;
                case HTTPRequestStates.TimedOut:
                    Logger.Error("Request timed out (uri = " + req.CurrentUri + ", retries = " + numRetries + ")");
                    break;
            }

            // Every state other than Finished is retried while retries remain, including Aborted.
            // The same request object is resent with its headers and body.
            if (req.State != HTTPRequestStates.Finished) {
                if (numRetries > 0) {
                    numRetries --;
                    req.Send();
                }else {
                    failureCallback();
                }
            }
        });

        // Headers and body have to be set before Send.
        if (headers != null) {
            foreach (var kvp in headers) {
                request.AddHeader(kvp.Key, kvp.Value);
            }
        }

        if (payload != null) {
            request.RawData = payload;
        }

        request.Send();


    }
}
