using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

namespace BPM.WebControls
{
	/// <summary>
	/// 数据源绑定到Excel数据，并导出Excel。
	/// </summary>
	[ToolboxData("<{0}:DataSourceToExcel runat=server></{0}:DataSourceToExcel>")]
	public class DataSourceToExcel : DataBoundControl
	{
		/// <summary>
		/// Starts with view state off, so nothing this control sets survives a postback; Export
		/// must be called on the request that should stream the file.
		/// </summary>
		public DataSourceToExcel()
		{
			this.EnableViewState = false;
		}

		private bool _export;

		private int _startRowIndex;

		private int _rows = 10;

		/// <summary>
		/// Arms the export for the current request. A negative start becomes 0 and a non-positive
		/// row count falls back to 10, so Export(-5, 0) selects rows 0 to 9.
		/// </summary>
		public void Export(int startRowIndex, int rows)
		{
			_export = true;
			_startRowIndex = startRowIndex;
			_rows = rows;
			if (_startRowIndex < 0)
			{
				_startRowIndex = 0;
			}
			if (_rows <= 0)
			{
				_rows = 10;
			}
		}

		public string DataTextField
		{
			get
			{
				object obj = ViewState["DataTextField"];
				if (obj != null)
				{
					return (string)obj;
				}
				return string.Empty;
			}
			set
			{
				ViewState["DataTextField"] = value;
				if (Initialized)
				{
					OnDataPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Selecting does nothing until Export has been called, so binding a page that never asks
		/// for the file costs no query.
		/// </summary>
		protected override void PerformSelect()
		{
			// Do not execute query if there is no export request.
			if (!_export) return;

			// Call OnDataBinding here if not bound to a data source using the
			// DataSourceID property.
			if (!IsBoundUsingDataSourceID)
			{
				OnDataBinding(EventArgs.Empty);
			}

			// Paging is handed to the data source view as start index and maximum rows; a source
			// that cannot page may reject these arguments.
			DataSourceSelectArguments selectArgs
				= new DataSourceSelectArguments(_startRowIndex, _rows);

			GetData().Select(selectArgs,
				new DataSourceViewSelectCallback(OnDataSourceViewSelectCallback));

			// Mark the control as not requiring a update of the data fields.
			RequiresDataBinding = false;
			MarkAsDataBound();

			// Raise the DataBound event.
			OnDataBound(EventArgs.Empty);
		}

		private void OnDataSourceViewSelectCallback(IEnumerable retrievedData)
		{
			// Call OnDataBinding only if it has not already been
			// called in the PerformSelect method.
			if (IsBoundUsingDataSourceID)
			{
				OnDataBinding(EventArgs.Empty);
			}

			// The PerformDataBinding method binds the data in the
			// retrievedData collection to elements of the data-bound control.
			PerformDataBinding(retrievedData);
		}


		/// <summary>
		/// Writes the bound rows as an .xls attachment and ends the response, so no page markup
		/// follows and code after binding on this request does not run.
		/// </summary>
		protected override void PerformDataBinding(IEnumerable retrievedData)
		{
			base.PerformDataBinding(retrievedData);

			// A null result leaves the page to render normally, with no file sent.
			if (retrievedData == null) return;

			Page.Response.Buffer = true;
			Page.Response.ContentType = "application/vnd.ms-excel";
			Page.Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");
			EnableViewState = false;
			Page.Response.Charset = string.Empty;

			HSSFWorkbook hssfworkbook = new HSSFWorkbook();
			HSSFCellStyle firstCellStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
			firstCellStyle.FillBackgroundColor = HSSFColor.Blue.Index;
			firstCellStyle.FillPattern = FillPattern.SolidForeground;
			firstCellStyle.FillForegroundColor = HSSFColor.Blue.Index;

			HSSFFont firstFont = (HSSFFont)hssfworkbook.CreateFont();
			firstCellStyle.SetFont(firstFont);

            firstFont.FontName = "Tahoma";
            firstFont.FontHeight = 200;
            firstFont.Color = HSSFColor.White.Index;

			HSSFCellStyle secondCellStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
			HSSFFont secondFont = (HSSFFont)hssfworkbook.CreateFont();
			secondCellStyle.SetFont(secondFont);

            secondFont.FontName = "Tahoma";
            secondFont.FontHeight = 200;

			// Style 0 is the workbook default, so giving it the Tahoma font also affects cells
			// that get no explicit style.
			HSSFCellStyle allCellStyle = (HSSFCellStyle)hssfworkbook.GetCellStyleAt(0);
			allCellStyle.SetFont(secondFont);

			HSSFSheet hssfsheet = (HSSFSheet)hssfworkbook.CreateSheet(this.DataSourceID);
			
			// A throwaway 10x10 bitmap supplies a Graphics object, used only to measure text for
			// column widths.
			Bitmap bitmap = new Bitmap(10, 10);
			Font font = new Font("Tahoma", 10, GraphicsUnit.Pixel);
			Graphics graphics = Graphics.FromImage(bitmap);

			System.ComponentModel.PropertyDescriptorCollection pdc = null;
			int rowNum = 1;

			foreach (object o in retrievedData)
			{
				// The property list of the first row builds the header and is used for every later
				// row, so all items must share the first item's properties.
				if (pdc == null)
				{
					pdc = TypeDescriptor.GetProperties(o);

					HSSFRow firstRow = (HSSFRow)hssfsheet.CreateRow(0);
					for (int i = 0; i < pdc.Count; i++)
					{
						HSSFCell firstCell = (HSSFCell)firstRow.CreateCell(i);
						firstCell.CellStyle = firstCellStyle;
						firstCell.SetCellValue(pdc[i].Name);

						Size size = graphics.MeasureString(pdc[i].Name, font).ToSize();
						int pixelWidth = this.PixelToExcel(size.Width);
						if (hssfsheet.GetColumnWidth(i) < pixelWidth)
						{
							hssfsheet.SetColumnWidth(i, pixelWidth);
						}
					}
				}

				HSSFRow hssfrow = (HSSFRow)hssfsheet.CreateRow(rowNum);
				rowNum++;

				for (int i = 0; i < pdc.Count; i++)
				{
					string value = string.Empty;

					object v = pdc[i].GetValue(o);
					// A null value is written as an empty cell. Dates are written in a fixed
					// sortable format, and everything else as its ToString text.
					if (v != null)
					{
						if (v is DateTime)
						{
							value = ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss");
						}
						else
						{
							value = v.ToString();
						}
					}

					HSSFCell cell = (HSSFCell)hssfrow.CreateCell(i);
					cell.CellStyle = secondCellStyle;
					cell.SetCellValue(value);

					Size size = graphics.MeasureString(value, font).ToSize();
					int pixelWidth = this.PixelToExcel(size.Width);

					// Columns only grow, so each ends up as wide as its widest header or value.
					if (hssfsheet.GetColumnWidth(i) < pixelWidth )
					{
						hssfsheet.SetColumnWidth(i, pixelWidth);
					}
				}
			}

			font.Dispose();
			graphics.Dispose();
			bitmap.Dispose();

            MemoryStream ms = new MemoryStream();
            
            hssfworkbook.Write(ms);//写入缓冲区

            //将数据发送到客户端
            Page.Response.BinaryWrite(ms.ToArray());
            Page.Response.End();//结束响应
		}

		/// <summary>
		/// Turns a pixel width into Excel width units (1/256 of a character) with a fixed margin.
		/// For example, 60 px gives 60*256/6+516 = 3076. The result stops at the widest column
		/// that a sheet takes, 255 characters.
		/// </summary>
		private int PixelToExcel(int width)
		{
			return Math.Min(width * 256 / 6 + 516, 255 * 256);
		}
	}
}
