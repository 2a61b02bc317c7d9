/*
 * Exposes a dotted property path as one read-only PropertyDescriptor, so a binding can show a
 * nested value as if it were a direct property. The constructor splits the path at each dot.
 * PropertyType follows the parts through declared property types, and GetValue follows them
 * through the actual values of a given component. Writing or resetting throws
 * NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace KepCurve.ObjectListView
{
    /// <summary>
    /// Reads a dotted property path, such as "StellarProposal.Temperature", from a component. A
    /// null part on the way throws TargetException.
    /// </summary>
    internal class PropertyPathDescriptor : PropertyDescriptor
    {
        private Type componentType;
        private string[] path;

        public PropertyPathDescriptor(Type componentType, string propertyPath)
            : base(propertyPath, null)
        {
            this.componentType = componentType;
            // "StellarProposal.Temperature" gives two parts; a path with no dot gives one part,
            // read directly from the component.
            this.path = propertyPath.Split('.');
        }

        public override Type ComponentType
        {
            get { return componentType; }
        }

        public override Type PropertyType
        {
            get
            {
                // Walks declared types only, so the type is known without any component instance.
                Type type = componentType;
                foreach (string name in path)
                {
                    type = TypeDescriptor.GetProperties(type)[name].PropertyType;
                }
                return type;
            }
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override object GetValue(object component)
        {
            object value = component;
            foreach (string name in path)
            {
                // Checked before each step, so a null component is reported with the first part's
                // name; a null final value is returned, not thrown.
                if (value == null)
                {
                    throw new TargetException(String.Format("'{0}' is null on the way to '{1}'", name, Name));
                }
                // Looks up properties on the runtime value, so a subclass's properties are found
                // too.
                PropertyDescriptor property = TypeDescriptor.GetProperties(value)[name];
                if (property == null)
                {
                    throw new TargetException(String.Format("No property '{0}' in '{1}'", name, Name));
                }
                value = property.GetValue(value);
            }
            return value;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
            throw new NotSupportedException();
        }

        public override void SetValue(object component, object value)
        {
            throw new NotSupportedException();
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
