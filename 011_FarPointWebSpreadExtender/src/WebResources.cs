using System.Web.UI;

// The calendar button image of the date calendar cell type, served through WebResource.axd.
[assembly: WebResource("FarPoint.Web.Spread.Extender.Calendar_scheduleHS.png", "image/png")]
