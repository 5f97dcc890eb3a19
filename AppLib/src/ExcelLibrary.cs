/*
 * Starts Excel through COM interop and keeps the application, its workbook collection and a
 * current workbook in static fields that every caller shares. CreateExcel must return true before
 * ExcelMaximized or any other use of those fields. ExcelFinalize quits Excel if it was started and
 * then clears all three fields.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace AppLib
{
    /// <summary>
    /// Excel の操作。CreateExcel で Excel を起動し、xlApplication／xlWorkBooks／xlWorkBook を通して操作します。
    /// </summary>
    public class ExcelLibrary
    {
        public static Application xlApplication;
        public static Workbooks xlWorkBooks;
        public static Workbook xlWorkBook;

        // Excel の起動。起動できなければメッセージを出して False を返します。
        public static bool CreateExcel()
        {
            try
            {
                xlApplication = new Application();
                xlWorkBooks = xlApplication.Workbooks;
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}の起動に失敗しました。", "Excel");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}の起動に失敗しました。", "Excel");
                // Finalizing here quits an application created before the failure and resets the
                // fields, so a caller that gets false is left with no live Excel reference.
                ExcelFinalize();
                return false;
            }
        }

        // Excel のウィンドウを最大化
        public static void ExcelMaximized()
        {
            xlApplication.WindowState = XlWindowState.xlMaximized;
        }

        // Excel を閉じてオブジェクトを解放
        public static void ExcelFinalize()
        {
            try
            {
                if (xlApplication != null)
                {
                    xlApplication.Quit();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
            }
            // The fields are cleared outside the try, so they end up null even when Quit throws.
            xlWorkBook = null;
            xlWorkBooks = null;
            xlApplication = null;
        }
    }
}
