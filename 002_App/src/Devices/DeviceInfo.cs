/*
 * Holds a software index GUID, a name and a device count as plain get/set properties, each tagged
 * with a MemberKey from App.Storage.Xml.
 */
using System;
using App.Storage.Xml;

namespace App.Devices
{
    class DeviceInfo
    {

        #region private
        private Guid _softwareIndex;
        private string _name;
        private int _deviceCount;
        #endregion


        /// <summary>
        /// This key is all capitals while the others match their property names, so keep each key
        /// string as written when renaming properties.
        /// </summary>
        [MemberKey("SOFTWAREINDEX")]
        public Guid SoftwareIndex
        {
            get { return _softwareIndex; }
            set { _softwareIndex = value; }
        }


        [MemberKey("Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [MemberKey("DeviceCount")]
        public int DeviceCount
        {
            get { return _deviceCount; }
            // No range check is made, so negative counts are stored as given.
            set { _deviceCount = value; }
        }
    }
}
