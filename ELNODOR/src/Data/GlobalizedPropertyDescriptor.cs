/*
 * Gives property-grid entries a display name and description found through attributes and
 * resources, while every other member forwards to the wrapped descriptor. DisplayName tries a
 * non-empty PropertyDisplayAttribute first, then the resource string named by
 * GlobalizedPropertyAttribute, then the wrapped name; Description tries only the resource string.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace ELNODOR.Data
{
    /// <summary>
    /// Wraps a property descriptor for the property grid. The display name comes from the
    /// property's PropertyDisplayAttribute, or from the resource table named by its
    /// GlobalizedPropertyAttribute (the description too); everything else is the wrapped
    /// descriptor's.
    /// </summary>
    public class GlobalizedPropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor inner;

        /// <summary>
        /// Passing the descriptor to the base copies its name and attributes, which the Attributes
        /// lookups below read.
        /// </summary>
        public GlobalizedPropertyDescriptor(PropertyDescriptor descriptor) : base(descriptor)
        {
            inner = descriptor;
        }

        public override string DisplayName
        {
            get
            {
                PropertyDisplayAttribute display = (PropertyDisplayAttribute)Attributes[typeof(PropertyDisplayAttribute)];
                if (display != null && display.DisplayName.Length > 0)
                    return display.DisplayName;
                GlobalizedPropertyAttribute g = (GlobalizedPropertyAttribute)Attributes[typeof(GlobalizedPropertyAttribute)];
                // A missing attribute or a null lookup falls back to the wrapped descriptor's own
                // name.
                return (g == null ? null : Lookup(g, g.Name)) ?? inner.DisplayName;
            }
        }

        public override string Description
        {
            get
            {
                GlobalizedPropertyAttribute g = (GlobalizedPropertyAttribute)Attributes[typeof(GlobalizedPropertyAttribute)];
                return (g == null ? null : Lookup(g, g.Description)) ?? inner.Description;
            }
        }

        /// <summary>
        /// The string with key from the attribute's resource table (in the component's assembly),
        /// or null.
        /// </summary>
        private string Lookup(GlobalizedPropertyAttribute g, string key)
        {
            // An empty table name or key yields null, so the caller falls back.
            if (g.Table.Length == 0 || key.Length == 0)
                return null;
            try
            {
                // A new ResourceManager is made on each call, reading from the assembly of the
                // property's component type; GetString gives null for an unknown key.
                return new ResourceManager(g.Table, ComponentType.Assembly).GetString(key);
            }
            catch (MissingManifestResourceException)
            {
                // A table that is not in the assembly counts as no string rather than an error.
                return null;
            }
        }

        /// <summary>
        /// Value access, editing and change notification all go to the wrapped descriptor
        /// unchanged.
        /// </summary>
        public override Type ComponentType => inner.ComponentType;
        public override bool IsReadOnly => inner.IsReadOnly;
        public override Type PropertyType => inner.PropertyType;
        public override TypeConverter Converter => inner.Converter;
        public override string Category => inner.Category;
        public override bool CanResetValue(object component) => inner.CanResetValue(component);
        public override object GetValue(object component) => inner.GetValue(component);
        public override void ResetValue(object component) => inner.ResetValue(component);
        public override void SetValue(object component, object value) => inner.SetValue(component, value);
        public override bool ShouldSerializeValue(object component) => inner.ShouldSerializeValue(component);
        public override object GetEditor(Type editorBaseType) => inner.GetEditor(editorBaseType);
        public override void AddValueChanged(object component, EventHandler handler) => inner.AddValueChanged(component, handler);
        public override void RemoveValueChanged(object component, EventHandler handler) => inner.RemoveValueChanged(component, handler);
    }
}
