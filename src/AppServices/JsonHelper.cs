/*
 * Reads the success flag and other values from JSON response text with Newtonsoft.Json. Every
 * method catches its own exceptions. The bool methods then return false, GetKeyValue returns the
 * exception message, and GetObjectByPath returns null.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using LantaNia.AppModel;
using LantaNia.AppLibs;

namespace LantaNia.AppServices;

public static class JsonHelper
{
  /// <summary>
  /// The exact text IsJsonResponse searches for, with no space after the colon and the value
  /// written as a quoted string.
  /// </summary>
  public static string JsonRespTrue = "\"success\":\"true\"";
  public static string JsonRespFalse = "\"success\":\"false\"";


  public static bool IsJsonResponse(string pJson)
  {
    try
    {
      // A plain substring test, not a parse. A null argument throws here and is caught as false.
      if (
          ( pJson.Contains( JsonRespTrue ) ) || 
          ( pJson.Contains( JsonRespFalse ) )
        )
      {
        return true;
      } else {
        return false;
      }
    }
    catch (Exception Ex)
    {
      return false;
    }
  }


  public static bool IsSuccessTrue(string pJson)
  {
    try
    {
      bool resp = false;
      if (!string.IsNullOrEmpty(pJson))
      {
        // Parse throws for text that is not a JSON object. The cast throws when "success" is
        // missing or can't be converted to bool. Both cases end in the catch as false.
        var xjson = JObject.Parse(pJson);
        resp = (bool)xjson.GetValue("success");
      }
      return resp;
    }
    catch (Exception Ex)
    {
      System.Console.WriteLine(Ex.Message);
      return false;
    }
  }

  public static async Task<bool> GetSuccessValue(string pJson)
  {
    try 
    {
      bool resp = false;
      if (!string.IsNullOrEmpty(pJson))
      {
        var xjson = JObject.Parse(pJson);
        resp = (bool)xjson.GetValue("success");
      }

      // Gives the same result as IsSuccessTrue but without logging. Task.Run only wraps the value
      // already computed.
      return await Task.Run(() =>
      {
        return resp;
      });
    }
    catch (Exception Ex)
    {
      return false;
    }
  }

  public static async Task<string> GetKeyValue(string pJson, string pKeyName) 
  {
    try
    {
      string resp = string.Empty;
      if (!string.IsNullOrEmpty(pJson))
      {
        var xjson = JObject.Parse(pJson);
        // A missing key makes GetValue return null and ToString throw. The caller then gets the
        // exception message back as if it were the value.
        resp = xjson.GetValue(pKeyName).ToString();
      }

      return await Task.Run(() =>
      {
        return resp;
      });
    }
    catch (Exception Ex) 
    { 
      return Ex.Message; 
    }
  }

  public static object GetObjectByPath(object pObj, string pJson, string pKeyName)
  {
    try
    {
      var jsonObj = JObject.Parse(pJson);
      var jsonToken = jsonObj.SelectToken(pKeyName);

      // pObj supplies only its runtime type. pKeyName is a JSON path: "data.trip" selects that
      // nested object and deserializes it into a new instance of that type.
      return JsonConvert.DeserializeObject(jsonToken.ToString(), pObj.GetType());
    }
    catch (Exception Ex)
    {
      System.Console.WriteLine(Ex.Message);
      return default(object);
    }
  }

}
