using System;

/// <summary>
/// Sends IWebMsg requests to the server at the base URL it was initialized with.
/// </summary>
public interface IWebAPI
{
    bool Initialize(string baseURL);

    bool Request(IWebMsg msg, Action<WebService.CWebServiceResult> callback, params object[] paramList);

    bool RequestWithUI(IWebMsg msg, Action<WebService.CWebServiceResult> callback, params object[] paramList);
}
