/*
 * Gathers the HTTP client's settings as static members of nested structs, reached by path such as
 * ClientConstants.Login.Resource.ResourcePath. BaseApi is read from Preferences on every access.
 * Client copies it into a readonly field when constructed, so a changed "BaseApi" preference
 * reaches only clients built afterwards, for example through RemoteDataManager.NewInstance. Login,
 * Parameter and Doc repeat the same shape of header keys, resource path and status codes.
 */
using DalraRel;
using System;

namespace IMSClient.Server.Client
{
    public class ClientConstants
    {
        public struct BaseEndpoint
        {
            public static string BaseApi
            {
                get
                {
                    // The built-in URL is used only when no "BaseApi" preference is stored.
                    return Xamarin.Essentials.Preferences.Get("BaseApi", "https://api-server.example/api/ims");
                }
            }
            public static readonly string AuthenticationApi = "TODO";
            public static readonly string BaseRequestApi = "/api.php?";
        }

        public struct Configuration
        {
            /// <summary>
            /// Largest response body the client buffers, in bytes (about 4 MB).
            /// </summary>
            public static readonly long DefaultBufferSize = 4096000;
        }

        public struct Login
        {
            /// <summary>
            /// The request action for this section. Doc declares none.
            /// </summary>
            public const EN_REQ_ACTION Action = EN_REQ_ACTION.LOGIN;
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    /// <summary>
                    /// These are the standard HTTP codes for OK and Bad Request.
                    /// </summary>
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }

        public struct Parameter
        {
            public const EN_REQ_ACTION Action = EN_REQ_ACTION.GETPARAMETER;
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }
        public struct Doc
        {
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }
    }
}
