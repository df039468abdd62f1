namespace SA2
{
    public partial class Player
    {
        /// <summary>
        /// Answer of the server's DLC check (PacketController.ItemConfirm for item 125301). A refused
        /// check locks the DLC menu again, as on a profile that never bought it, and saves that.
        /// </summary>
        void OnVerify(JsonResult_ItemConfirm result)
        {
            if (result.error_code == 0)
            {
                return;
            }

            UnityEngine.Debug.LogWarning("DLC item confirm refused " + result.error_code);

            m_mngContents.SetLockMenu(ContentType.Menu, MenuType.DLC1);
            WriteContents();
            SaveData();
        }
    }
}
