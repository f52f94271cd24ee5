/*
 * Reads server variables from the current ASP.NET request through HttpContext.Current, so every
 * method needs a live request. Most getters return the raw variable, which may be null.
 * getIPAddress prefers a forwarded header and truncates, getQueryString rewrites a marker, and
 * IsLocalHost builds on getServerName. Each catch rethrows what it caught.
 */
using System;
using System.Web;
using Microsoft.VisualBasic;

namespace BELLERO.GlobalUtilities.Utilities
{
    public class GetValues
    {
        public string getIPAddress()
        {
            try
            {
                // Proxies set this header, and it may hold several comma-separated addresses. The
                // whole value is kept, with REMOTE_ADDR used only when it is null or empty.
                string _IPAddress = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

                if (string.IsNullOrEmpty(_IPAddress))
                {
                    _IPAddress = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                }

                // Strings.Left caps the result at 35 characters and returns a shorter value
                // unchanged.
                return Strings.Left(_IPAddress, 35);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static string getQueryString()
        {
            try
            {
                // Start 1 with count -1 replaces every occurrence, matched case-sensitively. For
                // example, "QUERYSTRING=a=1" becomes "?a=1".
                string _strQueryString =  Strings.Replace(
                    HttpContext.Current.Request.ServerVariables["QUERY_STRING"],
                    "QUERYSTRING=", "?", 1, -1, CompareMethod.Binary);
                return _strQueryString;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        public static bool IsLocalHost()
        {
            // Upper-casing first lets the binary compare match "localhost" in any casing. InStr is
            // 1-based and returns 0 when the text is absent.
            if (Strings.InStr(Strings.UCase(getServerName()), "LOCALHOST", CompareMethod.Binary) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static string getServerName()
        {
            try
            {
                string _ServerName = HttpContext.Current.Request.ServerVariables["SERVER_NAME"];
                return _ServerName;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static string getPathInfo()
        {
            try
            {
                string _PathInfo = HttpContext.Current.Request.ServerVariables["PATH_INFO"];
                return _PathInfo;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static string getUserAgent()
        {
            try
            {
                string _UserAgent = HttpContext.Current.Request.ServerVariables["HTTP_USER_AGENT"];
                return _UserAgent;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static string getLocalIpAddress()
        {
            try
            {
                string _LocalAddress = HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"];
                return _LocalAddress;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public static string getPort()
        {
            try
            {
                // The port comes back as text, such as "443", not as a number.
                string _Port = HttpContext.Current.Request.ServerVariables["SERVER_PORT"];
                return _Port;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
