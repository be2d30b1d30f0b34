/*
 * Four period kinds a picker can use: month, quarter, year and period.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BPM.WebControls
{
	/// <summary>
	/// 表单选取类型（月报表、季度报表或年报表）。
	/// </summary>
	public enum PeriodPickerType
	{
		Month,
		Quarter,
		Year,
		Period
	}
}
