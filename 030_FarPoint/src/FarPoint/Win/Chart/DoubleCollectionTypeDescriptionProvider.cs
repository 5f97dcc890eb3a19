/*
 * Adds a design-time "Items" entry to the properties of each DoubleCollection instance. The
 * provider gets the normal descriptor from the parent provider and, only when an instance is
 * given, wraps it in DoubleCollectionCustomTypeDescriptor. GetProperties on that wrapper returns
 * the inherited properties plus one DoubleCollectionPropertyDescriptor whose value is the
 * collection itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	public class DoubleCollectionTypeDescriptionProvider : TypeDescriptionProvider
	{
        /// <summary>
        /// _parentProvider is a static field, so it is set during type initialization, before any
        /// instance constructor passes it to base.
        /// </summary>
        public DoubleCollectionTypeDescriptionProvider() 
            : base( _parentProvider )
		{
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, Object instance)
		{
			// Get parent type descriptor
			ICustomTypeDescriptor parent = base.GetTypeDescriptor(objectType, instance);

            if ( instance != null )
            {
                // Create a type descriptor wrapper for this instance
                return new DoubleCollectionCustomTypeDescriptor( parent, instance );
            }

			// no instance, return base type descriptor
			return parent;
		}
		
		/// <summary>
		/// The provider registered for DoubleCollection when this type is first initialized; every
		/// instance of this provider delegates to it.
		/// </summary>
		private static TypeDescriptionProvider _parentProvider = TypeDescriptor.GetProvider(typeof(DoubleCollection));
	}
	
	public class DoubleCollectionCustomTypeDescriptor : CustomTypeDescriptor
	{
		private DoubleCollection _doubles;

		public DoubleCollectionCustomTypeDescriptor( ICustomTypeDescriptor parent, Object instance )
			: base(parent)
		{
			_doubles = (DoubleCollection)instance;
		}

	    /// <summary>
	    /// The inherited descriptors are copied first and the Items descriptor is appended, so
	    /// Items always comes last.
	    /// </summary>
	    public override PropertyDescriptorCollection GetProperties()
        {
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

            foreach( PropertyDescriptor pd in base.GetProperties() )
            {
                properties.Add( pd );
            }

            DoubleCollectionPropertyDescriptor pdesc = new DoubleCollectionPropertyDescriptor();
            properties.Add( pdesc );

            return new PropertyDescriptorCollection( properties.ToArray() );
        }

        /// <summary>
        /// The attribute filter is ignored; callers always get the full list, Items included.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties( Attribute[] attributes )
        {
            return GetProperties();
        }
	}

    public class DoubleCollectionPropertyDescriptor : PropertyDescriptor
    {
        public DoubleCollectionPropertyDescriptor()
            : base( "Items", new Attribute[ 0 ] )
        {

        }

        public override bool DesignTimeOnly
        {
            get
            {
                return true;
            }
        }

        public override bool CanResetValue( object component )
        {
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof( DoubleCollection );
            }
        }

        /// <summary>
        /// Returns the component itself, so a designer editing Items works on that same collection.
        /// </summary>
        public override object GetValue( object component )
        {
            return component;
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof( DoubleCollection );
            }
        }

        public override void ResetValue( object component )
        {

        }

        public override void SetValue( object component, object value )
        {
 
        }

        /// <summary>
        /// Together with CanResetValue returning false, this keeps designers from persisting or
        /// resetting Items.
        /// </summary>
        public override bool ShouldSerializeValue( object component )
        {
            return false;
        }
    };

}
