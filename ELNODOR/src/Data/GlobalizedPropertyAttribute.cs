using System;

namespace ELNODOR.Data
{
    /// <summary>
    ///  Attribute to provide externalized localizable strings for controls that
    /// need localization.  For example, properties on custom controls.
    /// 
    /// Steps to externalize:
    /// 1) Update all properties in code to take advantage of GlobalizedPropertyAttributes.
    /// 2) Update resource table with new strings and globalized values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class GlobalizedPropertyAttribute : Attribute
    {
        /// <summary>
        /// The keys default to empty strings, not null.
        /// </summary>
        private string resourceName = "";
        private string resourceDescription = "";
        private string resourceTable = "";

        /// <summary>
        /// Name is the resource key. Description and Table are optional named arguments.
        /// </summary>
        public GlobalizedPropertyAttribute(string name)
        {
            this.resourceName = name;
        }


        /// <summary>
        /// Name of the field
        /// </summary>
        public string Name
        {
            get { return this.resourceName; }
            set { this.resourceName = value; }
        }

        /// <summary>
        /// Description of the field
        /// </summary>
        public string Description
        {
            get { return this.resourceDescription; }
            set { this.resourceDescription = value; }
        }

        public string Table
        {
            get { return this.resourceTable; }
            set { this.resourceTable = value; }
        }
    }
}
