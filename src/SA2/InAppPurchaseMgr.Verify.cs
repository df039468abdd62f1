namespace SA2
{
    public partial class InAppPurchaseMgr
    {
        /// <summary>
        /// The server's answer to VerifyPurchase ends the purchase: Purchased reports it to
        /// OnPurchased, with an empty product id for a refused check, and returns to Ready.
        /// </summary>
        private static void OnVerify<T>(T result)
        {
            JsonResult_InApp answer = result as JsonResult_InApp;
            if (answer.error_code == 0)
            {
                Purchased(0, IndexToProductID(answer.market_index));
            }
            else
            {
                Purchased(answer.error_code, string.Empty);
            }
        }
    }
}
