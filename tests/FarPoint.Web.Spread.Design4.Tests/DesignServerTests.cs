/*
 * Reaches two internal designer types through reflection. One is a web request for a "res:" URI,
 * checked for a 404 on a missing resource. The other is the property filter, whose static
 * AddFilter, Load and Clear calls register property names for one type and must be undone after
 * the test.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Reflection;

using Xunit;

namespace FarPoint.Web.Spread.Design4.Tests
{
    public class DesignServerTests
    {
        [Fact]
        public void AMissingResourceIsNotFound()
        {
            Type type = typeof(DesignerForm).Assembly.GetType("FarPoint.Web.Spread.Design4.FpDesignWebRequest");
            // The constructor is non-public and takes the Uri, hence the binding flags and the
            // explicit argument array.
            WebRequest request = (WebRequest)Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new Uri("res:/nothing.gif") }, null);
            WebResponse response = request.GetResponse();
            // StatusCode is read by reflection because the response is typed only as WebResponse
            // here.
            Assert.Equal(404, response.GetType().GetProperty("StatusCode").GetValue(response));
        }

        [Fact]
        public void PropertyFilterListsThePropertiesOfADerivedType()
        {
            // The filter's provider, registered for the combo box cell type, also serves the grid's row filter combo box.
            Type filter = typeof(DesignerForm).Assembly.GetType("FarPoint.Web.Spread.Design4.PropertyFilter");
            filter.GetMethod("AddFilter").Invoke(null, new object[] { typeof(ComboBoxCellType), new[] { "DataMember" } });
            filter.GetMethod("Load").Invoke(null, null);
            try
            {
                Assert.NotNull(TypeDescriptor.GetProperties(new RowFilterComboBox())["DataMember"]);
            }
            finally
            {
                // Clear runs in finally so the filter set up by AddFilter and Load is undone even
                // when the assertion fails.
                filter.GetMethod("Clear").Invoke(null, null);
            }
        }
    }
}
