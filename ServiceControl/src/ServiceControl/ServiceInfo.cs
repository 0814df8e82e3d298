/*
 * Holds a display name, a service name and an icon name for one service, and serializes them by
 * hand under fixed keys. Equality looks only at the service name, so two records that differ just
 * in display or icon name still count as equal.
 */
using System;
using System.Runtime.Serialization;

namespace ServiceControl
{
    [Serializable]
    public class ServiceInfo : ISerializable
    {
        #region Private variables
        private string displayName;
        private string serviceName;
        private string iconName;
        #endregion

        #region Constructors
        #region Public
        public ServiceInfo()
		{
        }

        /// <summary>
        /// Display and icon names stay null here.
        /// </summary>
        public ServiceInfo(string serviceName)
        {
            this.serviceName = serviceName;
        }

        public ServiceInfo(string displayName, string serviceName, string iconName)
            : this()
        {
            this.displayName = displayName;
            this.serviceName = serviceName;
            this.iconName = iconName;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Deserialization constructor: it reads the keys written by GetObjectData, so renaming a
        /// key on one side only makes GetValue throw when the key is missing.
        /// </summary>
        public ServiceInfo(
            SerializationInfo info,
            StreamingContext ctxt
            )
        {
            this.displayName = (string)info.GetValue("DisplayName", typeof(string));
            this.serviceName = (string)info.GetValue("ServiceName", typeof(string));
            this.iconName = (string)info.GetValue("IconName", typeof(string));
        }
        #endregion
        #endregion

        #region Properties
        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }
        public string ServiceName
        {
            get { return this.serviceName; }
            set { this.serviceName = value; }
        }
        public string IconName
        {
            get { return this.iconName; }
            set { this.iconName = value; }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Any change to these keys must be mirrored in the serialization constructor.
        /// </summary>
        public void GetObjectData(
            SerializationInfo info,
            StreamingContext ctxt
            )
        {
            info.AddValue("DisplayName", this.displayName);
            info.AddValue("ServiceName", this.serviceName);
            info.AddValue("IconName", this.iconName);
        }

        public override bool Equals(object obj)
        {
            ServiceInfo other = obj as ServiceInfo;
            // String equality here is ordinal and case-sensitive. Two records whose service names
            // are both null are equal, which matches the zero hash below.
            return other != null && this.serviceName == other.serviceName;
        }

        public override int GetHashCode()
        {
            // Equal records name the same service, so the hash rests on the service name alone.
            return this.serviceName == null ? 0 : this.serviceName.GetHashCode();
        }
        #endregion
    }
}
