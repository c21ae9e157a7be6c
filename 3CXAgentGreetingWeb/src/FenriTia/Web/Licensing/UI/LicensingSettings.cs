using System;
using System.Data.SqlClient;
using System.ComponentModel;

namespace FenriTia.Web.Licensing.UI
{
    public partial class WebLicensingControl
    {
        /// <summary>
        /// Class for saving and getting licensing settings
        /// </summary>
        public class LicensingSettings
        {
            // Create new SqlLib object
            private SqlLib Lib = new SqlLib();

            /// <summary>
            /// Decrypted license key
            /// </summary>
            public string Key
            {
                get { return Lib.GetSetting("Key"); }
                set { Lib.UpdateSetting("Key", value); }
            }

            /// <summary>
            /// 3CX Customer Name
            /// </summary>
            public string CustName
            {
                get { return Lib.GetSetting("CustName"); }
                set { Lib.UpdateSetting("CustName", value); }
            }

            /// <summary>
            /// 3CX Customer Contact name
            /// </summary>
            public string Contact
            {
                get { return Lib.GetSetting("Contact"); }
                set { Lib.UpdateSetting("Contact", value); }
            }

            /// <summary>
            /// 3CX Customer Address
            /// </summary>
            public string Address1
            {
                get { return Lib.GetSetting("Address1"); }
                set { Lib.UpdateSetting("Address1", value); }
            }

            /// <summary>
            /// 3CX Customer Address 2
            /// </summary>
            public string Address2
            {
                get { return Lib.GetSetting("Address2"); }
                set { Lib.UpdateSetting("Address2", value); }
            }

            /// <summary>
            /// 3CX Customer Address 3
            /// </summary>
            public string Address3
            {
                get { return Lib.GetSetting("Address3"); }
                set { Lib.UpdateSetting("Address3", value); }
            }

            /// <summary>
            /// 3CX Customer City
            /// </summary>
            public string City
            {
                get { return Lib.GetSetting("City"); }
                set { Lib.UpdateSetting("City", value); }
            }

            /// <summary>
            /// 3CX Customer State
            /// </summary>
            public string State
            {
                get { return Lib.GetSetting("State"); }
                set { Lib.UpdateSetting("State", value); }
            }

            /// <summary>
            /// 3CX Customer ZipCode
            /// </summary>
            public string ZipCode
            {
                get { return Lib.GetSetting("ZipCode"); }
                set { Lib.UpdateSetting("ZipCode", value); }
            }

            /// <summary>
            /// 3CX Customer Country
            /// </summary>
            public string Country
            {
                get { return Lib.GetSetting("Country"); }
                set { Lib.UpdateSetting("Country", value); }
            }

            /// <summary>
            /// 3CX Customer Phone
            /// </summary>
            public string Phone
            {
                get { return Lib.GetSetting("Phone"); }
                set { Lib.UpdateSetting("Phone", value); }
            }

            /// <summary>
            /// 3CX Customer Email
            /// </summary>
            public string Email
            {
                get { return Lib.GetSetting("Email"); }
                set { Lib.UpdateSetting("Email", value); }
            }

            /// <summary>
            /// 3CX Customer Reseller
            /// </summary>
            public string Reseller
            {
                get { return Lib.GetSetting("Reseller"); }
                set { Lib.UpdateSetting("Reseller", value); }
            }

            /// <summary>
            /// Authkey generated when online registration is complete
            /// </summary>
            public string AuthKey
            {
                get { return Lib.GetSetting("AuthKey"); }
                set { Lib.UpdateSetting("AuthKey", value); }
            }

            /// <summary>
            /// Count of licenses verified online
            /// </summary>
            public string Licenses
            {
                get { return Lib.GetSetting("Licenses"); }
                set { Lib.UpdateSetting("Licenses", value); }
            }

            /// <summary>
            /// Licensed product
            /// </summary>
            public string ProdVT
            {
                get { return Lib.GetSetting("ProdVT"); }
                set { Lib.UpdateSetting("ProdVT", value); }
            }

            /// <summary>
            /// Product version registered
            /// </summary>
            public string Prod3CX
            {
                get { return Lib.GetSetting("Prod3CX"); }
                set { Lib.UpdateSetting("Prod3CX", value); }
            }

            /// <summary>
            /// Date product started being licensed
            /// </summary>
            public string ActiveDate
            {
                get { return Lib.GetSetting("ActiveDate"); }
                set { Lib.UpdateSetting("ActiveDate", value); }
            }

            /// <summary>
            /// Date product license will expire
            /// </summary>
            public string ExpireDate
            {
                get { return Lib.GetSetting("ExpireDate"); }
                set { Lib.UpdateSetting("ExpireDate", value); }
            }
        }

        /// <summary>
        /// Class used by the ODS settings manager to read the licensing settings
        /// </summary>
        public class SettingsReg
        {
            /// <summary>
            /// Decrypted license key
            /// </summary>
            public string Key
            {
                get { return licensingSettings.Key; }
            }

            /// <summary>
            /// 3CX Customer Name
            /// </summary>
            public string CustName
            {
                get { return licensingSettings.CustName; }
            }

            /// <summary>
            /// 3CX Customer Contact name
            /// </summary>
            public string Contact
            {
                get { return licensingSettings.Contact; }
            }

            /// <summary>
            /// 3CX Customer Address
            /// </summary>
            public string Address1
            {
                get { return licensingSettings.Address1; }
            }

            /// <summary>
            /// 3CX Customer Address 2
            /// </summary>
            public string Address2
            {
                get { return licensingSettings.Address2; }
            }

            /// <summary>
            /// 3CX Customer Address 3
            /// </summary>
            public string Address3
            {
                get { return licensingSettings.Address3; }
            }

            /// <summary>
            /// 3CX Customer City
            /// </summary>
            public string City
            {
                get { return licensingSettings.City; }
            }

            /// <summary>
            /// 3CX Customer State
            /// </summary>
            public string State
            {
                get { return licensingSettings.State; }
            }

            /// <summary>
            /// 3CX Customer ZipCode
            /// </summary>
            public string ZipCode
            {
                get { return licensingSettings.ZipCode; }
            }

            /// <summary>
            /// 3CX Customer Country
            /// </summary>
            public string Country
            {
                get { return licensingSettings.Country; }
            }

            /// <summary>
            /// 3CX Customer Phone
            /// </summary>
            public string Phone
            {
                get { return licensingSettings.Phone; }
            }

            /// <summary>
            /// 3CX Customer Email
            /// </summary>
            public string Email
            {
                get { return licensingSettings.Email; }
            }

            /// <summary>
            /// 3CX Customer Reseller
            /// </summary>
            public string Reseller
            {
                get { return licensingSettings.Reseller; }
            }

            /// <summary>
            /// Authkey generated when online registration is complete
            /// </summary>
            public string AuthKey
            {
                get { return licensingSettings.AuthKey; }
            }

            /// <summary>
            /// Count of licenses verified online
            /// </summary>
            public string Licenses
            {
                get { return licensingSettings.Licenses; }
            }

            /// <summary>
            /// Licensed product
            /// </summary>
            public string ProdVT
            {
                get { return licensingSettings.ProdVT; }
            }

            /// <summary>
            /// Product version registered
            /// </summary>
            public string Prod3CX
            {
                get { return licensingSettings.Prod3CX; }
            }

            /// <summary>
            /// Date product started being licensed
            /// </summary>
            public string ActiveDate
            {
                get { return licensingSettings.ActiveDate; }
            }

            /// <summary>
            /// Date product license will expire
            /// </summary>
            public string ExpireDate
            {
                get { return licensingSettings.ExpireDate; }
            }
        }

        /// <summary>
        /// ODS Settings manager
        /// </summary>
        [DataObject(true)]
        public class SettingsManagerReg
        {
            [DataObjectMethod(DataObjectMethodType.Select)]
            public SettingsReg GetSettingsReg()
            {
                return new SettingsReg();
            }

            [DataObjectMethod(DataObjectMethodType.Update)]
            public void SaveSettingsReg(String Key, String CustName, String Contact, String Address1, String Address2, String Address3, String City, String State, String ZipCode, String Country, String Phone, String Email, String Reseller, String AuthKey, String Licenses, String ProdVT, String Prod3CX, String ActiveDate, String ExpireDate)
            {
                licensingSettings.Key = Key;
                licensingSettings.CustName = CustName;
                licensingSettings.Contact = Contact;
                licensingSettings.Address1 = Address1;
                licensingSettings.Address2 = Address2;
                licensingSettings.Address3 = Address3;
                licensingSettings.City = City;
                licensingSettings.State = State;
                licensingSettings.ZipCode = ZipCode;
                licensingSettings.Country = Country;
                licensingSettings.Phone = Phone;
                licensingSettings.Email = Email;
                licensingSettings.Reseller = Reseller;
                licensingSettings.AuthKey = AuthKey;
                licensingSettings.Licenses = Licenses;
                licensingSettings.ProdVT = ProdVT;
                licensingSettings.Prod3CX = Prod3CX;
                licensingSettings.ActiveDate = ActiveDate;
                licensingSettings.ExpireDate = ExpireDate;
            }
        }
    }
}
