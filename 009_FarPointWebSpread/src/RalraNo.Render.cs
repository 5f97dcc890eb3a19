/*
 * Renders the grid control as HTML and prepares the client-side state and scripts it depends on.
 * OnPreRender runs first: it aligns the top row, picks up a paging total, applies a posted
 * auto-filter choice, refreshes filter drop-downs, rebuilds child controls and registers script
 * includes, and on an AJAX postback aimed at this control it swaps the page's render method for
 * RenderPageCallback. Render then sets the attributes the client script reads, packs sheet state
 * as XML into a hidden "data" input, writes markup through RenderBeginTag and RenderEndTag (or
 * just the viewport when client script is off), and registers init, dispose and event-attach
 * startup scripts. RenderPageCallback replaces the normal page output with hidden fields carrying
 * view state, event validation, ScriptManager scripts, stylesheet links and formula values. The
 * firefox flag, EnableClientScript, EnableAjaxCall and the posted fpcallback value steer both
 * phases.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using System.Reflection;

using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.Util;
using System.Security.Permissions;
using System.Text;
using System.Configuration;
using System.Web.SessionState;
using System.Resources;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// This is the main Web Spread class that will be used for creating the Spread controls
	/// on the Web page. Developers can do preliminary designs on the Web page with the
	/// Property Builder and design time property panel which appears when a Spread control
	/// is clicked on. 
	/// </summary>
	public partial class RalraNo : WebControl, IPostBackDataHandler, IPostBackEventHandler, INamingContainer, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IInternalCommunication
	{
		#region WebControl overriden method
		/// <summary>
		/// Renders the control to the specifed HTML writer.
		/// </summary>
		/// <param name="output">The HTML writer to write out to. </param>
		protected override void Render(HtmlTextWriter output) 
		{
			// The render-once guard applies only when GetParentSpread returns null; a control with
			// a parent skips it and renders on every call.
			if (GetParentSpread() == null) {
				// With checkHasRendered set, a second Render call on a top-level control returns
				// before writing anything.
				if (checkHasRendered && hasRendered) {
					return;
				}
				hasRendered = true;
			}
			
			Attributes.Add("accesskey", AccessKey);
			if (this.Page != null && this.Page.ErrorPage != null && this.Page.ErrorPage.Length > 0) {
				Attributes.Add("errorPage", this.Page.ErrorPage);
			}
			string serverUrl = string.Empty;

			// LoadFromDll chooses between resources embedded in the assembly, served as web
			// resources, and files under a client folder on the site; the same choice is repeated
			// in OnPreRender for the script includes.
			bool isAssemblyResolved = LoadFromDll(this.Page);

			if (isAssemblyResolved) {
				// Only the URL of one embedded image is passed to the client, in the clienturlres
				// attribute.
				serverUrl = this.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.down.gif");
				Attributes.Add("clienturlres", serverUrl);
			} else {
				string version = GetAssemblyVersion();
				// With no fp_client app setting and a version string V, this gives
				// "/fp_client/ralrano/V/img/", which ResolveUrl turns into the URL written to
				// clienturl.
				serverUrl = GetFpClientLocation() + "/ralrano/" + version + "/img/";
				serverUrl = this.ResolveUrl(serverUrl);
				Attributes.Add("clienturl", serverUrl);
			}

			if (this.EnableClientScript && ActiveSheetView != null) {
				// The count reported to the client is the larger of RowCount and TotalRowCount, so
				// rows beyond those loaded still count; TotalRowCount may have been set from the
				// data model's paging support in OnPreRender.
				int count = ActiveSheetView.RowCount;
				if (ActiveSheetView.TotalRowCount>count) {
					count = ActiveSheetView.TotalRowCount;
				}
				int pagecount = 1;
				if (ActiveSheetView.AllowPage) {
					// Frozen rows are excluded from paging only when client script is on, firefox
					// is false and the sheet has columns; otherwise no rows are set aside.
					int headerRowCount = this.EnableClientScript && !firefox && ActiveSheetView.ColumnCount>0?ActiveSheetView.FrozenRowCount:0;
					int pagesize = ActiveSheetView.PageSize-headerRowCount;
					// A page size of zero or less would make the division below fail, so it
					// becomes RowCount + 1, which puts every row on one page.
					if (pagesize<=0) {
						pagesize = ActiveSheetView.RowCount + 1;
					}
					// Ceiling division: with 25 rows, no frozen rows and a page size of 10, 25 /
					// 10 gives 2 and the remainder 5 adds a third page.
					pagecount = (count-headerRowCount)/pagesize;
					if ((count-headerRowCount)%pagesize>0) {
						pagecount++;
					}
					// When no rows remain after the frozen ones but the sheet has rows, at least
					// one page is still reported.
					if (pagecount==0 && ActiveSheetView.RowCount>0) {
						pagecount=1;
					}
				}
				Attributes.Add("totalRowCount", count.ToString());
				Attributes.Add("pageCount", pagecount.ToString());
				
				if (AllowLoadOnDemand){
					Attributes.Add("loadOnDemand","true");
				}
			}
						
			// The ID is required because the name attribute and the client IDs of generated
			// children are built from it.
			if (this.ID == null || this.ID.Length ==0) {
                throw new InvalidOperationException("Spread must have a unique ID!");
            }
			// Outside design mode, the posted event argument is read to spot value-update
			// callbacks.
			if (this.Page != null && ((this.Page.Site == null || !this.Page.Site.DesignMode))) {
				string eventArgument = "__EVENTARGUMENT";
				string args = this.Page.Request.Form[eventArgument];
				string ajax = null;
				if (this.EnableClientScript && EnableAjaxCall) {
					ajax = this.Page.Request.Form["fpcallback"];
					// On an AJAX callback the event argument arrives URL-encoded, so it is decoded
					// before the comparison below.
					if (ajax == "true") {
						args = HttpUtility.UrlDecode(args);
					}
				}
				// An AJAX "UpdateValues" request with client auto-calculation and a valid state
				// ends rendering here, so no markup or scripts are written for that response.
				if (ajax!=null && ClientAutoCalculation && valid && args != null &&args.Equals("UpdateValues")) {
					return;
				}
			}
			// The name attribute is reset to UniqueID on every render, replacing any value left
			// from an earlier pass.
			Attributes.Remove("name");
			Attributes.Add("name", this.UniqueID);
			// The error attribute is cleared first so it is present only when the current state is
			// invalid.
			Attributes.Remove("error");
			if (!valid) {
				// An invalid state is not flagged while a row is being edited through the row edit
				// template in RowMode with client script enabled.
				if(!(ActiveSheetView != null && ActiveSheetView.EditRow >= 0 
					&& EnableClientScript 
					&& ActiveSheetView.EnableRowEditTemplate
					&& RowEditTemplate != null && (ActiveSheetView.OperationMode == FarPoint.Web.Spread.OperationMode.RowMode)))
				{
					Attributes.Add("error", "true");
				}
			}
            if (ActiveSheetView != null && (this.Site == null || !this.Site.DesignMode)) {
                bool isStrictMode = IsStrictMode();
                // The strictMode attribute is written only when the page is in strict mode and
                // firefox is set.
                if (isStrictMode && firefox) {
                    Attributes.Add("strictMode", isStrictMode.ToString().ToLower());
                }
                if (!ClientAutoCalculation) {
                    Attributes.Add("autoCalc", "false");
                }
                if (!EnableAjaxCall) {
                    Attributes.Add("ajax", "false");
                }
                // Because && binds tighter than ||, the cell layout check in the else branch
                // applies only to the MultiRange policy; MultiSelect and ExtendedSelect turn on
                // multiRange in any layout, and MultiRangeSelection does so unless the sheet uses
                // plain Range selection in cell layout and Normal mode.
                if (this.MultiRangeSelection && !(ActiveSheetView.SelectionPolicy == SelectionPolicy.Range && ActiveSheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode && ActiveSheetView.OperationMode == OperationMode.Normal)) {
                    Attributes.Add("multiRange", "true");
                } else if (ActiveSheetView.OperationMode == OperationMode.MultiSelect || ActiveSheetView.OperationMode == OperationMode.ExtendedSelect
                    || ActiveSheetView.SelectionPolicy == SelectionPolicy.MultiRange && ActiveSheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode) {
                    Attributes.Add("multiRange", "true");
                }
                if (ActiveSheetView.RowFilter != null && ActiveSheetView.RowFilter.ShowFilterIndicator) {
                    Attributes.Add("rowFilter", "true");
                }
                // A value of -1 means no header row carries automatic text, so the attribute is
                // omitted.
                if (ActiveSheetView.ColumnHeaderAutoTextIndex != -1) {
                    Attributes.Add("columnHeaderAutoTextIndex", ActiveSheetView.ColumnHeaderAutoTextIndex.ToString());
                }
            }
            // Any registered child controls mark this control as a hierarchical view for the
            // client.
            if (childSpreads != null && childSpreads.Count > 0) {
                Attributes.Add("hierView", "true");
            }

            if (!UseClipboard) {
                Attributes.Add("clipboard", "false");
            }
            if (AllowHeaderResize) {
                Attributes.Add("sizeHeader", "true");
            }
            if (!ShowFocusRectangle) {
                Attributes.Add("showFocusRect", "false");
            }
            else {
                Attributes.Add("FocusBorderStyle", FocusRectangleBorderStyle.ToString());
                // GetColorValue renders the border color as "#rrggbb" or an HTML color name.
                Attributes.Add("FocusBorderColor", GetColorValue(FocusRectangleBorderColor));
            }
            if (DragColumnCssClass != null && DragColumnCssClass.Length > 0) {
                Attributes.Add("DragColumnCssClass", DragColumnCssClass);
            }
            if (GroupColumnHeaderCssClass != null && GroupColumnHeaderCssClass.Length > 0) {
                Attributes.Add("GroupColumnHeaderCssClass", GroupColumnHeaderCssClass);
            }
            if (ActiveSheetView != null && EnableClientScript) {
                if (ActiveSheetView.AllowGroup) {
                    Attributes.Add("allowGroup", "true");
                }
                if (ActiveSheetView.AllowColumnMove) {
                    Attributes.Add("colMove", "true");
                }
            }
			if (ActiveSheetView!=null && this.EnableClientScript && this.Page != null) {
				string currentData = string.Empty;
				// sync up scrollTop & scrollLeft
				if (ActiveSheetView != null ) {
					// Only a top-level control copies its scroll offsets onto its "view" child.
					if (GetParentSpread() == null) {
						WebControl view = this.FindControl("view") as WebControl;
						if (view != null) {
							view.Attributes.Add("scrollLeft", scrollLeft.ToString());
							view.Attributes.Add("scrollTop", scrollTop.ToString());
						}
					}
					XmlNode stateNode = null;
					// An existing xmlDoc with a state element is patched in place; otherwise a
					// fresh root document is built from the sheet.
					if (xmlDoc!=null) {
						stateNode = xmlDoc.DocumentElement.SelectSingleNode("//state");
					}
					// The fresh document holds the sheet's XML data, the active spread and child
					// IDs and, for a top-level control, the scroll offsets; element names are
					// lowercase when firefox is set, matching the XPath spellings used in the
					// patching branch.
					if (xmlDoc==null || stateNode == null) {
						currentData += "<root>";
						currentData += ActiveSheetView.GetXMLData();
						currentData += "<activespread>"+activeSpreadID+"</activespread>";
						currentData += "<activechild>"+activeChildID+"</activechild>";
						if (GetParentSpread() == null) {
							if (firefox) {
								currentData += "<scrollleft>"+scrollLeft+"</scrollleft>";
								currentData += "<scrolltop>"+scrollTop+"</scrolltop>";
							} else {
								currentData += "<scrollLeft>"+scrollLeft+"</scrollLeft>";
								currentData += "<scrollTop>"+scrollTop+"</scrollTop>";
							}
						}
						currentData += "</root>";
					} else {
						// Scroll nodes holding "undefined" are left alone; others are overwritten
						// with the server-side scroll values.
						string xpath = "//scrollTop";
						if (firefox) xpath = "//scrolltop";
						XmlNode scrolltop = xmlDoc.DocumentElement.SelectSingleNode(xpath);
						if (scrolltop != null && scrolltop.InnerXml != "undefined") {
							scrolltop.InnerXml = scrollTop.ToString();
						}
						xpath = "//scrollLeft";
						if (firefox) xpath = "//scrollleft";
						XmlNode scrollleft = xmlDoc.DocumentElement.SelectSingleNode(xpath);
						if (scrollleft != null && scrollleft.InnerXml != "undefined") {
							scrollleft.InnerXml = scrollLeft.ToString();
						}
                        xpath = "//activeRow";
                        if (firefox) xpath = "//activerow";
                        XmlNode activerowNode = xmlDoc.DocumentElement.SelectSingleNode(xpath);
                        int orow = -1;
                        int ocol = -1;
                        // The active row is replaced with the server's ActiveRow only when it
                        // differs; the "undefined" and "newRow" markers are kept as they are.
                        if (activerowNode != null && activerowNode.InnerXml != "undefined" && activerowNode.InnerText!="newRow") {
                            orow = Convert.ToInt32(activerowNode.InnerXml);
                            int newActiveRow = ActiveSheetView.ActiveRow;
                            if (orow != newActiveRow) {
                                activerowNode.InnerXml = newActiveRow.ToString();
                            }
                        }
                        xpath = "//activeColumn";
                        if (firefox) xpath = "//activecolumn";
                        XmlNode avticecolNode = xmlDoc.DocumentElement.SelectSingleNode(xpath);
                        if (avticecolNode != null && avticecolNode.InnerXml != "undefined") {
                            // A column value that does not parse as an integer is left unchanged
                            // because the exception is swallowed.
                            try {
                                ocol = Convert.ToInt32(avticecolNode.InnerXml);
                                int newActiveCol = ActiveSheetView.ActiveColumn;
                                if (ocol != newActiveCol) {
                                    avticecolNode.InnerXml = newActiveCol.ToString();
                                }
                            } catch { }
                        }
                        // The selection element is rebuilt from the server SelectionModel, writing
                        // only ranges that intersect both the area from TopRow given by
                        // GetLastVisibleRow and ColumnCount and the whole sheet's bounds.
                        XmlNode selectionNode = xmlDoc.DocumentElement.SelectSingleNode("//selection");
                        if (selectionNode != null) {
                            selectionNode.RemoveAll();
                            string rangeXml = string.Empty;
                            for (int i = 0; i < ActiveSheetView.SelectionModel.Count; i++) {
                                CellRange range = ActiveSheetView.SelectionModel[i];
                                if (range.Intersects(ActiveSheetView.TopRow, 0, ActiveSheetView.GetLastVisibleRow(), ActiveSheetView.ColumnCount)
                                    && range.Intersects(0, 0, ActiveSheetView.RowCount, ActiveSheetView.ColumnCount)) {
                                    rangeXml += "<range row=\"" + range.Row + "\" col=\"" + range.Column + "\" rowcount=\"" + range.RowCount + "\" colcount=\"" + range.ColumnCount + "\"></range>";
                                }
                            }
                            selectionNode.InnerXml = rangeXml;
                        }
                        currentData += xmlDoc.InnerXml;
                    }
				}
				// Any earlier "data" input is removed first so repeated renders leave exactly one
				// such child.
				Control dataControl = this.FindControl("data");
				if (dataControl != null && dataControl is HtmlInputHidden) {
					Controls.Remove(dataControl);
				}
				HtmlInputHidden dataNode = new HtmlInputHidden();
				dataNode.ID = "data";
				// The state XML travels in a "data" attribute of the hidden input, not in its
				// value.
				dataNode.Attributes.Add("data", currentData);
				Controls.Add(dataNode);

				// The extender JSON is replaced the same way, one "extender" input per render.
				HtmlInputHidden extenderNode = this.FindControl("extender") as HtmlInputHidden;
				if (extenderNode != null) {
					Controls.Remove (extenderNode);
				}
				extenderNode = new HtmlInputHidden();
				extenderNode.ID = "extender";
				extenderNode.Attributes.Add("json", GetExtendersJSON());
				Controls.Add(extenderNode);
			} else if (ActiveSheetView != null && viewport != null) {
				if (this.Site == null || !this.Site.DesignMode) {
					if (!print) {
						BorderColor = System.Drawing.Color.Empty;
						BorderStyle = BorderStyle.None;
						BorderWidth = 0;
					}
				}
			}
			
			string script = string.Empty;
			ArrayList childList = new ArrayList();
			// Init script is built only for a top-level control or when the parent's active sheet
			// has no child relations.
			if (GetParentSpread() == null || GetParentSpread().ActiveSheetView.ChildRelationCount == 0) {
				if (firefox) {
					// GetChildren fills childList with client element IDs, and sorting gives the
					// init and dispose calls a fixed order.
					GetChildren(this, childList);
					childList.Sort();
					foreach (string child in childList) {
						script +="the_ralraNo.Init(document.getElementById('"+child+"'));\n";
					}
					string ajax = string.Empty;
					if (EnableAjaxCall && this.Page != null) {
						ajax = this.Page.Request.Form["fpcallback"];
					}
					// On an AJAX callback the init script is also stored in a hidden "initScript"
					// input, replacing any earlier one.
					if (ajax == "true") {
						Control c = this.FindControl("initScript");
						if (c != null && c is HtmlInputHidden) {
							Controls.Remove(c);
						}
						HtmlInputHidden initNode = new HtmlInputHidden();
						initNode.ID = "initScript";
						initNode.Value = script;
						Controls.Add(initNode);
					}
				}
			}
			// A top-level control without client script writes only the viewport, preceded by an
			// inline style block when RenderCSSClassInner is set, so no outer tag from
			// RenderBeginTag is emitted.
			if (GetParentSpread() == null && !EnableClientScript && viewport != null) {
				if (ActiveSheetView != null) {
					if (RenderCSSClassInner && GetParentSpread() == null) {
						string css = "";
						StringBuilder sb = new StringBuilder();
						sb.Append("<style>");
						foreach (StyleInfo info in styleBuffer.Keys) {
							CssName cssName = (CssName)styleBuffer[info];
							// With prefix "p" and name "c" the selector is "table#p td.c"; a
							// default style yields just "table#p td".
							string tran = "table#"+cssName.Prefix+" td";
							if (!cssName.IsDefault) {
								tran += "."+cssName.Name;
							}
							sb.Append(GetCssStyle(tran, info));
						}
						sb.Append("</style>");
						css = sb.ToString();
						output.WriteLine(css);
					}
					viewport.Attributes.Add("accesskey",AccessKey);
					viewport.RenderControl(output);
				}
			} else {
				// WebControl.Render writes the outer tag through RenderBeginTag, the children,
				// then RenderEndTag.
				base.Render(output);
			}
			// Everything below registers client scripts, so it is skipped without client script or
			// an active sheet.
			if (!EnableClientScript || ActiveSheetView==null) {
				return;
			}
			if (GetParentSpread() == null || GetParentSpread().ActiveSheetView.ChildRelationCount==0) {
                if (firefox)
                {
                    // The CDATA markers sit inside script comments so the startup block stays
                    // valid when the page is parsed as XHTML.
                    script = "/* <![CDATA[ */\n" + script + "/* ]]> */\n";
                    // Script keys include ClientID so each control instance registers its own
                    // init, dispose and attach blocks.
                    ScriptManagerHelper.RegisterStartupScript(this, this.GetType(), this.ClientID + "init", script, true);

                    // Each child element collected above gets a dispose function that hands it to
                    // the client Dispose routine.
                    script = "/* <![CDATA[ */\n";
                    foreach (string child in childList) {
                        script += "document.getElementById('" + child + "').dispose = function() {\n";
                        script += "the_ralraNo.Dispose(document.getElementById('" + child + "'));\n";
                        script += "}\n";
                    }
                    script += "/* ]]> */\n";

                    ScriptManagerHelper.RegisterStartupScript(this, this.GetType(), this.ClientID + "_Dispose", script,
                        true);
                }
            }
			// Client event wiring is skipped inside the web-based designer and when the attach
			// script is empty.
			if (clientEvents != null && !InWebBasedDesigner) {
				script = clientEvents.GetAttachEventScript(firefox);
				if (script!=null && script.Length>0) {
					script = "/* <![CDATA[ */\n" + script + "/* ]]> */\n";
					ScriptManagerHelper.RegisterStartupScript(this, this.GetType(), this.ClientID + "_AttachEventScript", script,true);
				}
			}
		}

		/// <summary>
		/// The opening tag is written by hand; border, size, visibility, class, tooltip and tab
		/// index are copied into Attributes and its CSS style, so they join the attributes added in
		/// Render.
		/// </summary>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			writer.Write('<' + TagName);
			if (!BorderColor.IsEmpty) {
				Attributes.CssStyle.Add(HtmlTextWriterStyle.BorderColor, GetColorValue(BorderColor));
			}
			if (!BorderStyle.Equals(BorderStyle.NotSet)) {
				Attributes.CssStyle.Add(HtmlTextWriterStyle.BorderStyle, BorderStyle.ToString());
			}
			if (!BorderWidth.IsEmpty) {
				Attributes.CssStyle.Add(HtmlTextWriterStyle.BorderWidth, BorderWidth.ToString());
			}
			if (this.ClientID != null && ClientID.Length > 0) {
				Attributes.Add("id", ClientID);
			}
			if (!Visible) {
				Attributes.CssStyle.Add(HtmlTextWriterStyle.Display, "none");
			}
			if (CssClass != null && CssClass.Length > 0) {
				Attributes.Add("class", CssClass);
			}
			if (!Height.IsEmpty) {
				Attributes.CssStyle.Add(HtmlTextWriterStyle.Height, Height.ToString());
			}
			// The tab index is always written, including 0.
			Attributes.Add("tabindex", TabIndex.ToString());
			if (ToolTip != null && ToolTip.Length > 0) {
				Attributes.Add("title", ToolTip);
			}
			if (!Width.IsEmpty) {
				Attributes.CssStyle.Add(HtmlTextWriterStyle.Width, Width.ToString());
			}
			// Attributes.Render emits every attribute collected so far, including those set in
			// Render.
			Attributes.Render(writer);
			writer.Write(">");
		}
		
		public override void RenderEndTag(HtmlTextWriter writer)
		{
			// The per-cell style block is written inside the element just before the closing tag,
			// using the same selectors as Render's no-script path.
			if (RenderCSSClassInner && GetParentSpread() == null) {
				string css = "";
				StringBuilder sb = new StringBuilder();
				sb.Append("<style>");
				
				foreach (StyleInfo info in styleBuffer.Keys) {
					CssName cssName = (CssName)styleBuffer[info];
					string tran = "table#"+cssName.Prefix+" td";
					if (!cssName.IsDefault) {
						tran += "."+cssName.Name;
					}
					sb.Append(GetCssStyle(tran, info));
				}
				sb.Append("</style>");

				css = sb.ToString();
				writer.WriteLine(css);
			}
			// A style for the message row is emitted under the name ClientID + "msgStyle" whenever
			// a sheet is active.
			if (ActiveSheetView != null) {
				string css = "";
				StringBuilder sb = new StringBuilder();
				sb.Append("<style>");
				
				StyleInfo si = new StyleInfo();
				si.BackColor = ActiveSheetView.MessageRowStyle.BackColor;
				si.ForeColor = ActiveSheetView.MessageRowStyle.ForeColor;
				si.Font = ActiveSheetView.MessageRowStyle.Font;
				
				sb.Append(GetCssStyle(this.ClientID+"msgStyle",si));

				sb.Append("</style>");

				css = sb.ToString();
				writer.WriteLine(css);
			}
			writer.WriteEndTag(TagName);
		}
		#endregion

		/// <summary>
		/// Returns the border width's numeric value, or 0 when the style is None or the zero value
		/// NotSet; for example Solid with 2px gives 2.
		/// </summary>
		internal int GetBorderWidth()
		{
			if (BorderStyle != BorderStyle.None && (int)BorderStyle != 0) {
				return (int)BorderWidth.Value;
			} else {
				return 0;
			}
		}

		/// <summary>
		/// System colors are turned into their current RGB as "#rrggbb" rather than a system color
		/// name; the mask drops alpha, so ARGB 0xFF336699 gives "#336699".
		/// </summary>
		internal static string GetColorValue(Color color){
			if (color.IsSystemColor){
				int argb = color.ToArgb() & 0xffffff;
				return "#"+argb.ToString("x6");
			}
			return ColorTranslator.ToHtml(color);
		}

		/// <summary>
		/// The fp_client app setting wins when present; otherwise "/fp_client" is used, or in the
		/// web designer the script or client design location selected by script.
		/// </summary>
		internal static string GetFpClientLocation(bool script)
		{
			string location = ConfigurationManager.AppSettings["fp_client"];
			if (location == null) {
				location = "/fp_client";
				if (InWebBasedDesigner) {
					location = script ? FpDesignScriptLocation : FpDesignClientLocation;
				}
			}
			return location;
		}
		internal static string GetFpClientLocation()
		{
			return GetFpClientLocation(false);
		}

		internal static string GetVersion()
		{
			string version = string.Empty;
            string asmFullName = typeof(RalraNo).Assembly.FullName;
			int index = asmFullName.IndexOf("Version=");
			if (index > 0) {
				// The offset 8 is the length of "Version=".
				int endIndex = asmFullName.IndexOf(",", index + 8);
				if (endIndex > 0) {
					version = asmFullName.Substring(index + 8, endIndex - index - 8);
					version = version.Trim();
					version = version.Replace(".", "_");
				}
			}			
			return version;
		}

		internal static string GetDesignTimeFpClientLocation() 
		{
			return "http://localhost/fp_client";
		}

		#region override method
		protected override void OnPreRender(EventArgs e) {
			// When the web designer posts only data, all pre-render work, including
			// base.OnPreRender, is skipped.
			if (InWebBasedDesigner && OnlyPostData) {
				return;
			}

			if (ActiveSheetView != null) {
				int originalTopRow = ActiveSheetView.TopRow;
				ActiveSheetView.TopRow = AdjustTopRowForMaxAlign(ActiveSheetView, originalTopRow);
				// GetPagingSupport is a non-public method found by reflection; when the data model
				// has it and it returns IPagingSupport, its TotalRowCount feeds the row count used
				// in Render.
				System.Reflection.MethodInfo method = ActiveSheetView.DataModel.GetType().GetMethod("GetPagingSupport", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);
				if (method != null) {
					DefaultSheetDataModel.IPagingSupport pagingSupport = method.Invoke(ActiveSheetView.DataModel, new object[0]) as DefaultSheetDataModel.IPagingSupport;
					if (pagingSupport != null) {
						ActiveSheetView.TotalRowCount = pagingSupport.TotalRowCount;
					}
				}

				string eventTarget = "__EVENTTARGET";
				if (ActiveSheetView.RowFilter != null && ActiveSheetView.RowFilter.ShowFilterIndicator) {
					string actionTarget = Page.Request.Form[eventTarget];
					int[] filteredColumnIndexes = ActiveSheetView.RowFilter.GetFilteredColumnIndexes();
					// A negative ColumnHeaderAutoFilterIndex falls back to header row 0.
					int headerRowIndex = Math.Max(ActiveSheetView.ColumnHeaderAutoFilterIndex, 0);
					if (actionTarget != null && actionTarget.Length > 0) {
						string newVal = string.Empty;
						// Stripping UniqueID and the separator leaves the header cell key, for
						// example "0,3,ch" for header row 0, view column 3.
						actionTarget = actionTarget.Replace(UniqueID + IdSeparator, "");
						for (int i = 0; i < filteredColumnIndexes.Length; i++) {
							int viewIndex = ActiveSheetView.GetViewColumnFromModelColumn(filteredColumnIndexes[i]);
							if (actionTarget.Equals(headerRowIndex + "," + viewIndex.ToString() + ",ch")) {
								// A print request returns here, skipping the rest of pre-render
								// including base.OnPreRender.
								if (IsPrint) {
									return;
								}
								// The chosen filter value comes from the URL-decoded event
								// argument on an AJAX callback, otherwise from the form field
								// named by the event target.
								string fpcallback = Page.Request.Form["fpcallback"];
								if (EnableClientScript && EnableAjaxCall && fpcallback == "true") {
									newVal = Page.Request.Form["__EVENTARGUMENT"];
									newVal = HttpUtility.UrlDecode(newVal);
								} else {
									newVal = Page.Request.Form[Page.Request.Form[eventTarget]];
								}
								// After filtering, the header combo items are rebuilt, the header
								// shows the new value and the selection is cleared.
								ActiveSheetView.AutoFilterColumn(viewIndex, newVal);
								((ComboBoxCellType)ActiveSheetView.ColumnHeader.Cells[headerRowIndex, viewIndex].CellType).Items = (string[])ActiveSheetView.GetDropDownFilterItems(viewIndex).ToArray(typeof(string));
								ActiveSheetView.ColumnHeader.Cells[headerRowIndex, viewIndex].Value = newVal;
								ActiveSheetView.SelectionModel.ClearSelection();
							}
						}
					}
					// Each filtered column's combo lists are refreshed, and its filter is reset
					// when the header text is no longer among the items or the column no longer
					// allows filtering.
					for (int i = 0; i < filteredColumnIndexes.Length; i++) {
						int viewIndex = ActiveSheetView.GetViewColumnFromModelColumn(filteredColumnIndexes[i]);
						if (viewIndex < ActiveSheetView.ColumnCount && headerRowIndex < ActiveSheetView.ColumnHeader.RowCount) {
							ComboBoxCellType ct = ActiveSheetView.ColumnHeader.Cells[headerRowIndex, viewIndex].CellType as ComboBoxCellType;
							if (ct != null) {
								string s = ActiveSheetView.ColumnHeader.Cells[headerRowIndex, viewIndex].Text;
								ArrayList values = ActiveSheetView.GetDropDownFilterItems(viewIndex);
								if (values != null && values.Count > 0) {
									ct.Values = ct.Items = (string[])values.ToArray(typeof(string));
									if (!values.Contains(s)) {
										ActiveSheetView.ResetFilteredColumn(viewIndex);
									}
								}
								if (!ActiveSheetView.GetColumnAllowFilter(viewIndex)) {
									ActiveSheetView.ResetFilteredColumn(viewIndex);
								}
							}
						}
					}
				}
			
				// styleBuffer is cleared before CreateControl so the style blocks written at
				// render reflect only the rebuilt controls.
				styleBuffer.Clear();
				CreateControl();
				if (ActiveSheetView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode) {
					if (InWebBasedDesigner) {
						ActiveSheetView.RowTemplate.LayoutModel = null;
					}
				}
			} else {
                // Without an active sheet, any behavior CSS entry is removed from the element.
                Attributes.CssStyle.Remove("behavior");
            }

			base.OnPreRender(e);

			if (EnableClientScript) {
                if (ClientAutoCalculation) {
                    // The formula script returned here is not used; RenderPageCallback calls
                    // GetFormulaValues again and writes its result.
                    GetFormulaValues();
                }
                if (firefox) {
                    // The client script file is ralrano.js, or ralranomac.js when safari is set.
                    string htc = "ralrano.js";
                    if (safari) {
                        htc = "ralranomac.js";
                    }

                    bool isAssemblyResolved = LoadFromDll(this.Page);

                    if (isAssemblyResolved) {
                        String clientLocation = this.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.htc." + htc);
                        ScriptManagerHelper.RegisterClientScriptInclude(this, this.GetType(), "ralranojs", clientLocation);
                    } else {
                        string version = GetAssemblyVersion();
                        string ralranojs = "<script src=\"" + this.ResolveUrl(GetFpClientLocation() + "/ralrano/" + version + "/htc/" + htc) + "\" type=\"text/javascript\"></script>\n";
                        this.Page.ClientScript.RegisterStartupScript(typeof(RalraNo), "ralranojs", ralranojs);
                    }
                }
                CreateWaitMessage();
            }
            // The multi-column combobox script is registered whether or not client script is
            // enabled, and only once per page thanks to the key check.
            string mclient = "multicolumncombobox.js";

            bool isAssemblyResolved0 = LoadFromDll(this.Page);

            if (isAssemblyResolved0) {
                mclient = this.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.htc." + mclient);
            } else {
                string version = GetAssemblyVersion();
                mclient = this.ResolveUrl(GetFpClientLocation() + "/ralrano/" + version + "/htc/" + mclient);
            }
            if ((!(this.Page.ClientScript.IsClientScriptIncludeRegistered(this.GetType(), "multicolumncomboboxjs")))) {
                this.Page.ClientScript.RegisterClientScriptInclude(this.GetType(), "multicolumncomboboxjs", mclient);
            }

            // The page's render method is replaced only for a top-level control on an AJAX
            // postback whose event target starts with this control's UniqueID.
            if (GetParentSpread() == null && EnableClientScript && EnableAjaxCall && !InWebBasedDesigner && this.Page != null && this.Page.IsPostBack) {
                bool ajax = this.Page.Request.Form["fpcallback"] == "true";
                string trigger = this.Page.Request.Form["__EVENTTARGET"];
                if (ajax && trigger != null && trigger.StartsWith(this.UniqueID)) {
                    this.Page.SetRenderMethodDelegate(new RenderMethod(RenderPageCallback));
                }
            }
        }

        /// <summary>
        /// Replaces the whole page response on a callback with plain-text output built from hidden
        /// fields.
        /// </summary>
        private void RenderPageCallback(HtmlTextWriter writer, Control pageControl) {
            Page.Response.ContentType = "text/plain";
            // To address security issue: Spread ASP.NET_2.0 AJAX Response Cache-Control on Page Callback
            Page.Response.Cache.SetNoServerCaching();
            
            // The real response writer is kept in _realWriter while the form renders into a
            // separate parser writer.
            this._realWriter = writer;
            HtmlForm form = this.Page.Form;
            form.SetRenderMethodDelegate(new RenderMethod(RenderFormCallback));

            ParserStringWriter sw = new ParserStringWriter();
            ParserHtmlTextWriter hw = new ParserHtmlTextWriter(sw);

            // ParseWrites is on only during the form render, which fills HiddenFields with the
            // form's hidden inputs.
            sw.ParseWrites = true;
            form.RenderControl(hw);
            sw.ParseWrites = false;

            // View state and event validation are re-emitted as hidden fields only when the form
            // render produced them.
            if (sw.HiddenFields.ContainsKey("__VIEWSTATE")) {
                HiddenField viewStateField = new HiddenField();
                viewStateField.ID = "__VIEWSTATE";
                viewStateField.Value = sw.HiddenFields["__VIEWSTATE"] as string;
                viewStateField.RenderControl(writer);
            }
            if (sw.HiddenFields.ContainsKey("__EVENTVALIDATION")) {
                HiddenField validationField = new HiddenField();
                validationField.ID = "__EVENTVALIDATION";
                validationField.Value = sw.HiddenFields["__EVENTVALIDATION"] as string;
                validationField.RenderControl(writer);
            }
            
            StringBuilder sb = new StringBuilder();
            // The registered client script blocks are read from a non-public field of the
            // ClientScriptManager by reflection, keeping only entries whose key type is
            // ScriptManager; these blocks are HTML-decoded, the startup scripts below are not.
            ListDictionary table = this.Page.ClientScript.GetType().GetField("_registeredClientScriptBlocks",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(this.Page.ClientScript) as ListDictionary;
            if (table != null) {
                foreach (Object obj in table.Keys) {
                    Type type = (Type) obj.GetType().GetField("_type",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(obj);
                    if (type.FullName == "System.Web.UI.ScriptManager") {
                        sb.Append(System.Web.HttpUtility.HtmlDecode(Convert.ToString(table[obj])));
                    }
                }
                if (sb.Length > 0) {
                    HiddenField scriptblock = new HiddenField();
                    scriptblock.ID = "__SCRIPTBLOCK";
                    scriptblock.Value = sb.ToString();
                    scriptblock.RenderControl(writer);
                }
            }
            sb = new StringBuilder();
            table = this.Page.ClientScript.GetType().GetField("_registeredClientStartupScripts",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(this.Page.ClientScript) as ListDictionary;
            if (table != null) {
                foreach (Object key in table.Keys) {
                    Type type = (Type) key.GetType().GetField("_type",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(key);
                    if (type.FullName == "System.Web.UI.ScriptManager") {
                        sb.Append((string)table[key]);
                    }
                }
                if (sb.Length > 0) {
                    HiddenField startscript = new HiddenField();
                    startscript.ID = "__STARTUPSCRIPT";
                    startscript.Value = sb.ToString();
                    startscript.RenderControl(writer);
                }
            }
            sb = new StringBuilder();
            // Stylesheet links in the page header become a JSON-like list; two links a.css and
            // b.css give {cssLinks:["a.css","b.css"]}, and index adds commas after the first
            // entry.
            sb.Append("{cssLinks:[");
            HtmlHead header = this.Page.Header;
            if (header != null) {
                int index = 0;
                foreach(Control ctrl in header.Controls) {
                    HtmlLink link = ctrl as HtmlLink;
                    if (link != null) {
                        if (link.Attributes["type"] == "text/css" && link.Attributes["rel"] == "stylesheet") {
                            sb.AppendFormat("{0}\"{1}\"", index++ == 0 ? "" : ",", link.Href);
                        }
                    }
                }
            }
            sb.Append("]}");

            // The builder always holds at least "{cssLinks:[]}", so this field is always written.
            if (sb.Length > 0) {
                HiddenField csslinks = new HiddenField();
                csslinks.ID = "__CSSLINKS";
                csslinks.Value = sb.ToString();
                csslinks.RenderControl(writer);
            }
            // Formula values, when GetFormulaValues returns any, are written last, directly to the
            // response.
            string script = GetFormulaValues();
            if (script != null) {
                writer.Write(script);
            }
        }

        #endregion
	}
}
