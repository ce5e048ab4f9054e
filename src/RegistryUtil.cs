/*
 * Reads and writes the user's registration details under one per-user registry key and asks a
 * server whether the stored code is valid. Reading fills the Program static fields that the server
 * check sends, so GetMainRegistryItems has to run before IsRegistrationCodeValid.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;

namespace DraleRen
{
    class RegistryUtil
    {
        public static string baseReg = @"Software\DraleRen\V1476";

        /// <summary>
        /// Returns false when the key is missing or any of the four values is missing or empty; a
        /// missing value makes GetValue return null and ToString throw. Values read before a
        /// failing one stay assigned in Program.
        /// </summary>
        public static bool GetMainRegistryItems()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(baseReg);
            if (key == null)
                return false;
            try
            {
                Program.USER_FULLNAME = key.GetValue("fullname").ToString();
                Program.USER_EMAIL = key.GetValue("email").ToString();
                Program.USER_CODE = key.GetValue("code").ToString();
                Program.CHANNEL_VER = key.GetValue("channelVer").ToString();
                if (Program.CHANNEL_VER == "" || Program.USER_CODE == "" ||
                    Program.USER_EMAIL == "" || Program.USER_FULLNAME == "")
                    return false;
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool WriteMainRegistryItems(string name, string email, string code)
        {
            bool retval = false;
            try
            {
                // Creates the key when absent, then writes the three given values and resets
                // channelVer to 1; any exception is shown in a message box.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(baseReg, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (key == null) //create reg path
                {
                    Registry.CurrentUser.CreateSubKey(baseReg);
                    key = Registry.CurrentUser.OpenSubKey(baseReg, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                key.SetValue("fullname", name);
                key.SetValue("email", email);
                key.SetValue("code", code);
                key.SetValue("channelVer", "1");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return retval;
        }

        public static bool WriteChannelVersion(string channelVer)
        {
            try
            {
                // A missing key leaves key null, so SetValue throws and false is returned, as it
                // is for any failed write.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(baseReg, RegistryKeyPermissionCheck.ReadWriteSubTree);
                key.SetValue("channelVer", channelVer);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static RegCodeResponse IsRegistrationCodeValid()
        {
            Dictionary<string, string> values = new Dictionary<string,string>();
            values.Add("verify", Program.USER_CODE);

            string returnVal = HttpUtil.GetSimpleValueFromServer(Program.REGISTRATION_URL, values);
            // Order matters: a reply containing error in any letter case wins over digits, and 0
            // is tested before 1, so a reply of 10 gives NOTOK. A reply with none of these counts
            // as ERROR.
            if (returnVal.ToLower().Contains("error"))
                return RegCodeResponse.ERROR;
            if (returnVal.Contains("0"))
                return RegCodeResponse.NOTOK;
            if (returnVal.Contains("1"))
                return RegCodeResponse.OK;
            return RegCodeResponse.ERROR;
        }
    }
}
