/*
 * Creates HTTP requests for the prefix DownLoadManager registers by passing each URI to
 * WebRequest.CreateHttp.
 */
using System;
using System.Net;

public class HttpRequestCreator : IWebRequestCreate
{
    public WebRequest Create(Uri uri)
    {
        return WebRequest.CreateHttp(uri);
    }
}
