using System;

namespace SA2
{
    /// <summary>
    /// Store a purchase check is sent for.
    /// </summary>
    public enum InAppType
    {
        Google,
        Apple,
        Standalone,
    }

    /// <summary>
    /// The server's answer to InAppBuy: 0 when the purchase of the market row is accepted, else
    /// the error code.
    /// </summary>
    public class JsonResult_InApp
    {
        public int error_code;
        public int market_index;
    }

    /// <summary>
    /// The server's answer to ItemConfirm: 0 when the account owns the item, else the error code.
    /// </summary>
    public class JsonResult_ItemConfirm
    {
        public int error_code;
    }

    /// <summary>
    /// Client of the game's server. The server is not part of this build: every check it would
    /// make is refused. Only a test may set AcceptInAppBuy to have purchase and DLC checks accepted.
    /// </summary>
    public class PacketController
    {
        public const int ErrorNoServer = -1;
        public const int ErrorRefused = 1;

        /// <summary>
        /// False unless a test sets it; nothing in the game does.
        /// </summary>
        public static bool AcceptInAppBuy = false;

        static PacketController instance;
        public static PacketController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PacketController();
                }
                return instance;
            }
        }

        string server = string.Empty;

        /// <summary>
        /// Raised with an error code and message when a request cannot be sent.
        /// </summary>
        public event Action<int, string> OnEventError;

        /// <summary>
        /// Keeps the address read from the server file.
        /// </summary>
        public void SetServer(string serverInfo)
        {
            server = serverInfo.Trim();
        }

        public void InAppBuy(string token, byte inappType, int marketIndex, string receipt, string messageJson, string signature, Action<JsonResult_InApp> callback)
        {
            if (CanSend() == false)
            {
                return;
            }

            JsonResult_InApp result = new JsonResult_InApp();
            result.market_index = marketIndex;
            result.error_code = AcceptInAppBuy ? 0 : ErrorRefused;
            callback(result);
        }

        /// <summary>
        /// The DLC check is refused without a server: no answer must not leave the DLC open.
        /// </summary>
        public void ItemConfirm(string token, int itemIndex, Action<JsonResult_ItemConfirm> callback)
        {
            JsonResult_ItemConfirm result = new JsonResult_ItemConfirm();
            result.error_code = CanSend() ? (AcceptInAppBuy ? 0 : ErrorRefused) : ErrorNoServer;
            callback(result);
        }

        /// <summary>
        /// Without a server address nothing is sent; the error goes to OnEventError instead of
        /// the callback.
        /// </summary>
        bool CanSend()
        {
            if (server != string.Empty)
            {
                return true;
            }

            if (OnEventError != null)
            {
                OnEventError(ErrorNoServer, "no server");
            }
            return false;
        }
    }
}
