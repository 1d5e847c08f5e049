/*
 * Fakes scan progress by raising a progress dialog's Progress in fixed, timed steps rather than in
 * response to real work.
 */
using TorlaNor.Abstractions.Gui;

namespace TorlaNor.ViewModels.Obd
{
    public static class ScanProgressReportHelper
    {
        /// <summary>
        /// Extension method for the progress dialog service, reporting the work progress percentage
        /// </summary>
        public static async Task ReportScanWorkProgressAsync(this IProgressDialogService progressDialogService)
        {
            int i = 0;
            var scanTotalTime = 15000;
            var noOfProgressSteps = 10;
            var progressReportTime = scanTotalTime / noOfProgressSteps;
            // The condition is inclusive, so the loop runs 11 times. That is 11 delays of 1500 ms
            // (15000 / 10), taking 16.5 s, and 11 × 0.03 raises Progress by 0.33 in total.
            while (i <= noOfProgressSteps)
            {
                await Task.Delay(progressReportTime);

                i++;
                progressDialogService.Progress += 0.03;
            }
        }
    }
}
