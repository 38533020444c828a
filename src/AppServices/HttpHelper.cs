/*
 * Sends POST and GET requests to a JSON API and returns each response body as a string without
 * throwing. POST reports a failure by returning the exception text, and GET reports one by
 * returning an empty string. Each call builds its own HttpClient with the shared timeout.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

using LantaNia.AppModel;

namespace LantaNia.AppServices;

public static class HttpHelper
{
  /// <summary>
  /// Handed to the TimeSpan constructor, which reads it as a count of 100-nanosecond ticks.
  /// </summary>
  private static long HttpRequestTimeout = 
    AppLibs.AppMod.SecondsToTicks(5);

  public static async Task<string> HttpPostRequest(string action, HttpContent data)
  {
    string Resp = "";

    try
    {
      HttpClient Client = new HttpClient() { Timeout = new TimeSpan(HttpRequestTimeout) };

      String _url = AppConfigModel.UrlApi + action;

      Client.BaseAddress = new Uri(_url);
      Client.DefaultRequestHeaders.Accept.Clear();
      Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

      // The body is read whatever the status code is, so an error reply comes back like a normal
      // one.
      var response = await Client.PostAsync(_url, data);
      Resp = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

      // Unwraps a body sent as a JSON string. Together with the backslash removal below, a body of
      // "{\"ok\":1}" with its outer quotes becomes {"ok":1}.
      if (Resp.StartsWith("\""))
      {
        Resp = Resp.Substring(1,Resp.Length-1);
      }
      if (Resp.EndsWith("\""))
      {
        Resp = Resp.Substring(0,Resp.Length-1);
      }
    }
    catch (Exception Ex)
    {
      Resp = Ex.Message;
    }
    finally
    {
      // Runs on failure too, so backslashes are also removed from an exception message.
      Resp = Resp.Replace(@"\", "");
    }

    return Resp;
  }

  public static async Task<string> HttpGetRequest(string pBaseUrl, string pAction, string pData)
  {
    string Resp = "";
    try
    {
      HttpClient Client = new HttpClient()
      {
        Timeout = new TimeSpan(HttpRequestTimeout)
      };

      // Example: base "api/", action "trips" and data "id=3" give "api/trips?id=3". pData is
      // appended as given, with no encoding.
      string url = pBaseUrl + pAction + "?" + pData;

      Client.BaseAddress = new Uri(pBaseUrl);
      Client.DefaultRequestHeaders.Accept.Clear();
      Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
      StringContent sc = new StringContent(pData, Encoding.UTF8);
      sc.Headers.ContentType = new MediaTypeHeaderValue("application/json");

      var response = await Client.GetAsync(new Uri(url));
      Resp = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
    }
    catch (Exception Ex)
    {
      // Failures are only logged, and Resp stays empty unless the body was already read.
      System.Console.WriteLine(Ex.Message);
    }

    return Resp;
  }

}
