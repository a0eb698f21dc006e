/*
 * Drives the results window of the health check. It builds a set of tests from the setup details
 * and runs them one after another behind a progress view, then swaps in a results view and hands
 * the collected ResultsOutput to ResultsPresenter. Those results can then be partly rerun, loaded
 * from or saved to JSON, written to a temp text file for review, or posted over HTTP, with any
 * returned body offered for saving as a PDF. State shared across these paths lives in the Model,
 * in RequiredDetails (stored by RunTestsAsync and read again by ReRunTests), in the cancel flag,
 * and in the in-progress flag that the window-closing handler reads.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Zalmelin.Security.SecurityHealthCheck.Validation;
using Microsoft.Win32;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Output
{
    /// <summary>
    /// Created per OutputWindow; it creates its own progress and results presenters and switches
    /// the Model's ContentView between their views.
    /// </summary>
    internal class OutputPresenter
    {
        private readonly OutputWindow m_outputWindow;
        private readonly AboutWindowPresentationModel m_aboutWindowPM;
        /// <summary>
        /// True for the length of a run or rerun and cleared in their finally blocks; marked
        /// volatile because it is shared between the run methods and the Closing handler.
        /// </summary>
        private volatile bool m_testRunInProgress = false;

        /// <summary>
        /// Set by RunTestsAsync; ReRunTests generates its tests from it, and GetNewResultsOutput
        /// copies device tree and recovery code from it into each new output.
        /// </summary>
        private SetupDetails RequiredDetails { get; set; }
        /// <summary>
        /// Checked only after a test has finished, so a cancel lets the current test complete; it
        /// also decides whether a finished run replaces the view with its results.
        /// </summary>
        private bool IsCancelled { get; set; }

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private ProgressPresenter ProgressPresenter { get; } = new ProgressPresenter();
        private ResultsPresenter ResultsPresenter { get; } = new ResultsPresenter();

        public OutputPresentationModel Model { get; } = new OutputPresentationModel();
        public OutputView OutputView { get; } = new OutputView();

        /// <summary>
        /// isWorkstationOnlyRun only seeds the Model: RunTestsAsync can later set it to true and
        /// importing a file sets it to false.
        /// </summary>
        public OutputPresenter(OutputWindow outputWindow, bool isWorkstationOnlyRun)
        {
            m_outputWindow = outputWindow;
            Model.IsWorkstationOnly = isWorkstationOnlyRun;
            OutputView.DataContext = Model;

            OutputView.ReviewMenuItem.Click += ReviewResults;
            OutputView.UploadMenuItem.Click += UploadOverlay;
            OutputView.SaveMenuItem.Click += ExportSummarisedResultsMenuItem_Click;
            OutputView.LoadMenuItem.Click += ImportMenuItem_Click;
            OutputView.AboutMenuItem.Click += AboutMenuItem_Click;
            OutputView.LeftMenuUpload.Click += UploadOverlay;
            // Each severity button scrolls the results list to the group for its severity; the
            // not-completed button uses a separate scroll method.
            OutputView.CriticalSeverityButton.Click += (s, e) => { ResultsPresenter.ScrollToSeverity(Severity.Critical); };
            OutputView.HighSeverityButton.Click += (s, e) => { ResultsPresenter.ScrollToSeverity(Severity.High); };
            OutputView.MediumSeverityButton.Click += (s, e) => { ResultsPresenter.ScrollToSeverity(Severity.Medium); };
            OutputView.LowSeverityButton.Click += (s, e) => { ResultsPresenter.ScrollToSeverity(Severity.Low); };
            OutputView.InfoSeverityButton.Click += (s, e) => { ResultsPresenter.ScrollToSeverity(Severity.Info); };
            OutputView.NoSeverityButton.Click += (s, e) => { ResultsPresenter.ScrollToSeverity(Severity.None); };
            OutputView.NotCompletedSeverityButton.Click += (s, e) => { ResultsPresenter.ScrollToNotCompleted(); };
            // The overlay shown by UploadOverlay offers three actions: post the results, open them
            // for review, or hide the overlay again.
            OutputView.OverlayUpload.Click += UploadResultsPost;
            OutputView.OverlayReview.Click += ReviewResults;
            OutputView.OverlayCancel.Click += CancelOverlay;

            m_aboutWindowPM = new AboutWindowPresentationModel();
            m_outputWindow.Closing += OutputWindow_Closing;

            // Rerun requests from the results view arrive with the ids to regenerate and the
            // results to keep; the async lambda awaits ReRunTests, so the rerun continues on the
            // UI context like a first run.
            ResultsPresenter.OnRerunTests += async (s, args) => 
            {
                await ReRunTests(args.ToRerun, args.OldResults);
            };
        }

        private void OutputWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            // A close during a run needs confirmation, and any answer other than Yes cancels it;
            // with no run in progress the window closes without a prompt.
            if (m_testRunInProgress)
                if (MessageBox.Show(Properties.Resources.TestsInProgressWarning, Properties.Resources.Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    e.Cancel = true;
        }

        /// <summary>
        /// Switches from the progress view to the results view, then gives the results to both the
        /// Model and ResultsPresenter. UnfinishedTestCount comes from FailedTests, so a run where 2
        /// of 10 tests threw shows 2. mergeResults is passed as true only by ReRunTests.
        /// </summary>
        public void DisplayResults(ResultsOutput resultsOutput, bool isImportingResults, bool mergeResults)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            Model.IsLoading = false;
            Model.ContentView = ResultsPresenter.View;
            Model.TestResults = resultsOutput.TestResults;
            Model.UnfinishedTestCount = resultsOutput.FailedTests.Count;

            ResultsPresenter.SetResultsOutput(resultsOutput, isImportingResults, mergeResults);
        }

        /// <summary>
        /// Only raises the flag; it neither stops the test in progress nor waits for the run to
        /// end.
        /// </summary>
        public void CancelTests()
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            IsCancelled = true;
        }

        /// <summary>
        /// Runs the full set, or the single test chosen in runtime options, and shows the results
        /// unless cancelled. The in-progress flag is raised first and lowered in finally, so a
        /// throw from generation or setup still lets the window close without a prompt.
        /// </summary>
        public async Task RunTestsAsync(SetupDetails setupDetails)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            try
            {
                m_testRunInProgress = true;
                // A cancel from an earlier run or a loaded file does not stop this one.
                IsCancelled = false;
                RequiredDetails = setupDetails.Copy();

                logger.Info("Running Tests...");

                // With no workstation installation paths, LicenseHelper is initialised for the
                // setup's version; otherwise the license step is skipped and the Model is switched
                // to workstation-only.
                if (!RequiredDetails.WorkstationInstallationPaths.Any())
                    LicenseHelper.Initialize(RequiredDetails.Version);
                else
                    Model.IsWorkstationOnly = true;
            
                HashSet<Guid> singleTestRunId = null;
                // Guid.Empty means no single test was requested, and null is passed to
                // GenerateTests; any other id becomes a one-element set that limits the generated
                // tests.
                if (App.RuntimeOptions.SingleTestToRun != Guid.Empty) {
                    singleTestRunId = new HashSet<Guid>() { App.RuntimeOptions.SingleTestToRun };
                    logger.Trace($"Running single test: { App.RuntimeOptions.SingleTestToRun.ToString() }");
                }

                // Item1 holds the tests to execute; Item2 holds TestInfo entries that
                // GetNewResultsOutput records as NotRunTests.
                var generatedTestData = TestSetCreator.GenerateTests(RequiredDetails, singleTestRunId);
                var testsToRun = generatedTestData.Item1;
                logger.Trace("Generated " + testsToRun.Count + " tests");

                m_aboutWindowPM.TotalTestCount = testsToRun.Count;
                ResultsOutput resOutput = await GetNewResultsOutput(generatedTestData);
                // Each run gets a new FileID, so outputs from separate runs never share one.
                resOutput.Settings.FileID = Guid.NewGuid();

                DisplayProgress();

                ProgressPresenter.SetMaxTestCount(testsToRun.Count);
                // Reset because ExecuteTestsToRun adds one for each test that throws.
                Model.UnfinishedTestCount = 0;
                resOutput = await ExecuteTestsToRun(new ExecuteTestsParams() { ResOutput = resOutput, testsToRun = testsToRun });

                // When cancelled, the collected output is not passed to DisplayResults and the
                // content area keeps the progress view.
                if (!IsCancelled)
                {
                    logger.Trace("Displaying results..");
                    DisplayResults(resOutput, false, false);
                }
            }
            finally
            {
                m_testRunInProgress = false;
            }
        }

        /// <summary>
        /// Builds an empty output that carries the not-run tests and RequiredDetails' device tree
        /// fields. When regenDeviceTree is true, GenerateDeviceTree.IsValid is awaited before those
        /// fields are read, and its return value is not used.
        /// </summary>
        private async Task<ResultsOutput> GetNewResultsOutput(Tuple<IList<ITest>, IList<TestInfo>> generatedTestData, bool regenDeviceTree = false)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);

            if (regenDeviceTree)
            {
                logger.Trace("Regenerating Device Tree...");
                GenerateDeviceTree devTreeValidator = new GenerateDeviceTree(RequiredDetails);
                await devTreeValidator.IsValid();
                logger.Trace("Regenerating Device Tree complete");
            }

            return new ResultsOutput()
            {
                NotRunTests = generatedTestData.Item2,
                DeviceTree = RequiredDetails.DeviceTree,
                DeviceTreeGenerationTime = RequiredDetails.DeviceTreeGenerationTime,
                RecoveryCode = RequiredDetails.RecoveryCode
            };
        }

        /// <summary>
        /// Sets IsLoading and puts the progress view in the content area; DisplayResults undoes
        /// both.
        /// </summary>
        private void DisplayProgress()
        {
            Model.IsLoading = true;
            Model.ContentView = ProgressPresenter.View;
        }

        /// <summary>
        /// Awaits each test in list order, passing ProgressPresenter.UpdateProgress as its progress
        /// callback. Each result goes to the Model for the live view and to the output. A test that
        /// throws is logged and recorded in FailedTests, and the loop moves on. With 5 tests where
        /// the third throws, the output holds 4 results and 1 failed test, and UnfinishedTestCount
        /// is 1. The cancel check follows only a successful test, so after a throw the next test
        /// still starts.
        /// </summary>
        private async Task<ResultsOutput> ExecuteTestsToRun(ExecuteTestsParams testParams)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            foreach (var test in testParams.testsToRun)
            {
                try
                {
                    ProgressPresenter.SetCurrentTest(test.GetTestInfo());
                    var testResult = await test.PerformTest(ProgressPresenter.UpdateProgress);
                    logger.Info("'" + test.GetTestInfo().Name + "' took " + testResult.TimeTaken);

                    Model.AddTestResult(testResult);
                    testParams.ResOutput.TestResults.Add(testResult);

                    if (IsCancelled)
                    {
                        logger.Trace("Cancelled " + MethodInfo.GetCurrentMethod().Name);
                        break;
                    }
                }
                catch (Exception e)
                {
                    var info = test.GetTestInfo();
                    logger.Error(e, info.Name + " failed");

                    // Ignore failures beyond this point.
                    testParams.ResOutput.FailedTests.Add(info);
                    Model.UnfinishedTestCount++;
                }
            }

            return testParams.ResOutput;
        }

        /// <summary>
        /// Regenerates only the requested ids from RequiredDetails and runs them while the old
        /// results stay visible. The device tree is rebuilt only when a DevicesTest is among the
        /// regenerated tests.
        /// </summary>
        public async Task ReRunTests(HashSet<Guid> testsToRerun, IEnumerable<TestResult> oldResults)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            try
            {
                m_testRunInProgress = true;
                IsCancelled = false;
                logger.Info("ReRunning tests...");
                var generatedTestData = TestSetCreator.GenerateTests(RequiredDetails, testsToRerun);
                var testsToRun = generatedTestData.Item1;
                
                DisplayProgress();

                var createNewDevTree = testsToRun.Any(test => test is DevicesTest);

                ResultsOutput resOutput = await GetNewResultsOutput(generatedTestData, createNewDevTree);

                // Writes the new device tree data into ResultsPresenter's current output before
                // the tests run, so that output must already be set by an earlier DisplayResults.
                UpdateDeviceTreeInfo(resOutput);

                // Captures whether export was enabled on the results shown before the rerun
                // replaces them.
                Model.OnAllLatestResults = ResultsPresenter.IsExportEnabled();

                resOutput.Settings.FileID = Guid.NewGuid();

                ProgressPresenter.SetMaxTestCount(testsToRun.Count);

                Model.UnfinishedTestCount = 0;
                // The live list restarts from the kept results, and ExecuteTestsToRun then appends
                // each new result after them.
                Model.TestResults.Clear();

                foreach(var oldResult in oldResults)
                {
                    Model.TestResults.Add(oldResult);
                }

                resOutput = await ExecuteTestsToRun(new ExecuteTestsParams { ResOutput = resOutput, testsToRun = testsToRun });

                // New results come first in the output and kept ones follow: rerunning 2 tests
                // with 8 old results gives 2 new entries followed by the 8 old.
                if (oldResults.Any())
                    resOutput.TestResults.AddRange(oldResults);

                if (!IsCancelled)
                {
                    logger.Trace("Displaying results...");
                    DisplayResults(resOutput, false, true);
                }
            }
            finally
            {
                logger.Trace("ReRun tests complete");
                m_testRunInProgress = false;
            }
        }

        private void UpdateDeviceTreeInfo(ResultsOutput ro)
        {
            ResultsPresenter.ResultsOutput.DeviceTreeGenerationTime = ro.DeviceTreeGenerationTime;
            ResultsPresenter.ResultsOutput.DeviceTree = ro.DeviceTree;
        }

        /// <summary>
        /// The dialog result is true when a file is chosen and false when the user dismisses it;
        /// null is logged as a failure to show the dialog. A chosen file sets the cancel flag
        /// first, so a run still in progress will not display its results over the loaded ones.
        /// </summary>
        private void ImportMenuItem_Click(object sender, RoutedEventArgs e)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            var jsonFileDialog = new JsonFileDialog();
            var fileSelected = jsonFileDialog.ShowDialog();

            if (fileSelected == true)
            {
                try
                {
                    logger.Trace("Cancelling tests");
                    CancelTests();
                    Model.IsWorkstationOnly = false;

                    logger.Trace("Loading results from file: " + jsonFileDialog.FileName);
                    // Any exception from LoadFromFile or from displaying the loaded output is
                    // logged and reported with the JSON parse error message.
                    DisplayResults(ResultsOutput.LoadFromFile(jsonFileDialog.FileName), true, false);
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Failed to Load existing JSON results");
                    MessageBox.Show(Properties.Resources.JsonParseErrorMessage,
                        Properties.Resources.JsonParseErrorTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
            else if (fileSelected == null)
            {
                logger.Debug("Failed to Show JSON Dialog");
            }
        }

        private async void ExportSummarisedResultsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            // Results loaded from a file are refused; other results are exported in summarised
            // mode (fullSerializingMode false).
            if (ResultsPresenter.HasBeenLoadedFromFile)
            {
                MessageBox.Show("Results loaded from file may not be re-exported.");
                return;
            }
            await ExportResultsFile(false);
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            var aboutWindow = new AboutWindow() { DataContext = m_aboutWindowPM };
            // Centres the About window on the output window by offsetting half the width and
            // height difference of the two windows.
            aboutWindow.Left = m_outputWindow.Left + (m_outputWindow.Width / 2) - (aboutWindow.Width / 2);
            aboutWindow.Top = m_outputWindow.Top + (m_outputWindow.Height / 2) - (aboutWindow.Height / 2);
            aboutWindow.ShowDialog();
        }

        /// <summary>
        /// Results loaded from a file are shown as their raw JSON. Other results are serialised in
        /// summarised mode, and when there are no test results a fixed error object is written
        /// instead. The text goes to a fixed file name in the temp folder, replaced on each review,
        /// and is opened in Notepad.
        /// </summary>
        private async void ReviewResults(object sender, RoutedEventArgs e)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            string json = "";
            if (ResultsPresenter.HasBeenLoadedFromFile)
            {
                json = ResultsPresenter.ResultsOutput.LoadedRawJson;
            }
            else
            {
                ResultsPresenter.ResultsOutput.SetFullSerializingMode(false);
                if (ResultsPresenter.ResultsOutput.TestResults.Count == 0)
                {
                    json = "{ \"ERROR\" : \"No license file found\" }";
                }
                else
                {
                    logger.Trace("Exporting results to json");
                    json = await ResultsPresenter.ResultsOutput.ToJson(true);
                }
            }

            string path = Path.Combine(Path.GetTempPath(), "SHCResults.txt");
            using (StreamWriter outputFile = new StreamWriter(path))
            {
                logger.Trace("Writing results to file: " + path);
                outputFile.Write(json);
            }

            logger.Trace("Opening results file in notepad");
            Process.Start("notepad.exe", Path.Combine(Path.GetTempPath(), "SHCResults.txt"));
        }

        private void UploadOverlay(object sender, RoutedEventArgs e)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            Model.UploadOptionsVisible = true;
            // The storyboard is looked up by key, and if it is missing the fade is skipped; the
            // overlay still becomes visible and clickable.
            var storyboard = OutputView.TryFindResource("FadeInOverlayStoryboard") as Storyboard;
            storyboard?.Begin();
            // Turning hit-testing on lets the overlay's buttons receive clicks; CancelOverlay
            // turns it off again.
            Model.OverlayIsHitTestVisible = true;
        }

        private void CancelOverlay(object sender, RoutedEventArgs e)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            Model.UploadOptionsVisible = false;
            var storyboard = OutputView.TryFindResource("FadeOutOverlayStoryboard") as Storyboard;
            storyboard?.Begin();
            Model.OverlayIsHitTestVisible = false;
        }

        /// <summary>
        /// Posts the results as JSON and reacts to the reply: a server message carried in headers
        /// is shown as a dialog, and a non-empty body is offered for saving as a PDF. The busy
        /// animation runs for the whole call, and the overlay is hidden in finally whatever the
        /// outcome.
        /// </summary>
        private async void UploadResultsPost(object sender, RoutedEventArgs e)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            Model.UploadOptionsVisible = false;
            Model.BusyAnimationEnabled = true;
            string json = "";

            if (ResultsPresenter.HasBeenLoadedFromFile)
            {
                json = ResultsPresenter.ResultsOutput.LoadedRawJson;
            }
            else
            {
                ResultsPresenter.ResultsOutput.SetFullSerializingMode(false);
                logger.Trace("Converting results to JSON");
                json = await ResultsPresenter.ResultsOutput.ToJson(true);
            }

            //add upload version:
            using (var text = new StringReader(json))
            using (var reader = new Newtonsoft.Json.JsonTextReader(text))
            {
                // Keeping date strings as text stops JObject from parsing and reformatting them
                // when the object is written back.
                reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
                var obj = Newtonsoft.Json.Linq.JObject.Load(reader);
                // Adds the entry assembly's version as a top-level field, replacing any field of
                // the same name already in the JSON.
                obj["SHCUploadVersion"] = Assembly.GetEntryAssembly().GetName().Version.VersionString();
                json = obj.ToString();
            }

            var handler = new HttpClientHandler();
            var client = new HttpClient(handler);
            StringContent content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
            try
            {
                // Automation runs and normal runs post to different endpoints, and a CloudUrl from
                // runtime options overrides both; the trace logs the URL before the override.
                string uploadUrl = App.RuntimeOptions.InAutomation ? "http://localhost:8085/api/shc" : "https://healthcheck.example/api/shc";

                if (App.RuntimeOptions.CloudUrl != null)
                {
                    logger.Trace("Override upload URL: " + uploadUrl);
                    uploadUrl = App.RuntimeOptions.CloudUrl;
                }

                logger.Trace("Posting JSON");
                var response = await client.PostAsync(uploadUrl, content);

                // A non-success status throws into the catch block, which shows the generic upload
                // error, and no PDF is offered.
                response.EnsureSuccessStatusCode();

                var stream = await response.Content.ReadAsStreamAsync();

                MessageBoxImage dialogIcon = MessageBoxImage.Error;
                string messageText = "";
                string messageCaption = "";
                string hyperLinkText = "";
                string hyperLinkUrl = "";

                // Server messages need both a caption header and a body header. A link is added
                // only when both link headers are present. An icon name is parsed
                // case-insensitively as a MessageBoxImage, and an empty or unknown name keeps
                // Error.
                if (response.Headers.Contains("ShcClientMessageHeader") && response.Headers.Contains("ShcClientMessageBody"))
                {
                    messageCaption = response.Headers.FirstOrDefault(x => x.Key.ToLower() == "shcclientmessageheader").Value.First();
                    messageText = response.Headers.FirstOrDefault(x => x.Key.ToLower() == "shcclientmessagebody").Value.First();
                    logger.Trace("shcClientMessageHeaderText: " + messageCaption);
                    logger.Trace("shcClientMessageBodyText: " + messageText);

                    if (response.Headers.Contains("shcClientMessageLinkText") && response.Headers.Contains("shcClientMessageLinkUrl"))
                    {
                        hyperLinkText = response.Headers.FirstOrDefault(x => x.Key.ToLower() == "shcclientmessagelinktext").Value.First();
                        hyperLinkUrl = response.Headers.FirstOrDefault(x => x.Key.ToLower() == "shcclientmessagelinkurl").Value.First();
                        logger.Trace("shcClientMessageLinkText: " + hyperLinkText);
                        logger.Trace("shcClientMessageLinkUrl: " + hyperLinkUrl);
                    }

                    if (response.Headers.Contains("ShcClientMessageIcon"))
                    {
                        var iconName = response.Headers.FirstOrDefault(x => x.Key.ToLower() == "shcclientmessageicon").Value.FirstOrDefault("");
                        logger.Trace("iconName: " + iconName);
                        if (iconName.Length > 0)
                        {
                            dialogIcon = Enum.TryParse(iconName, true, out MessageBoxImage icon) ? icon : MessageBoxImage.Error;
                        }
                    }
                }

                // A server message takes priority. Without one, an empty body shows the default
                // no-content error, and a non-empty body shows no dialog at all.
                if (messageText.Length > 0 && messageCaption.Length > 0)
                {
                    logger.Trace("Displaying response dialog");
                    var dialog = new CustomMessageDialog()
                    {
                        MessageText = messageText,
                        Title = messageCaption,
                        MessageIcon = dialogIcon,
                        HyperLinkText = hyperLinkText,
                        HyperLinkUrl = hyperLinkUrl
                    };
                    dialog.ShowDialog();       // Show Message
                }
                else if (stream.Length == 0)
                {
                    logger.Trace("No content returned, showing default error message");
                    var dialog = new CustomMessageDialog()
                    {
                        MessageText = Properties.Resources.UploadNoContentReturnedMessage,
                        Title = Properties.Resources.UploadResultErrorTitle,
                        MessageIcon = MessageBoxImage.Error,
                    };
                    dialog.ShowDialog();
                }
                
                // Checked on its own rather than as part of the chain above, so a non-empty body
                // is offered for saving even after a server message dialog has closed.
                if (stream.Length > 0)
                {
                    logger.Trace("Saving PDF stream");
                    SavePdfReport(stream);
                }
            }
            catch (Exception error)
            {
                logger.Error(error);
                MessageBox.Show(
                Properties.Resources.UploadResultErrorMessage,
                Properties.Resources.UploadResultErrorTitle,
                MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                Model.BusyAnimationEnabled = false;
                CancelOverlay(sender, e);
            }
        }

        /// <summary>
        /// fullSerializingMode picks the file name prefix and the serialising mode. The default
        /// name adds a sortable local timestamp with colons turned into dots, so hh:mm:ss becomes
        /// hh.mm.ss, since colons are not allowed in Windows file names.
        /// </summary>
        private async Task ExportResultsFile(bool fullSerializingMode)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            var baseFilename = fullSerializingMode
                ? Properties.Resources.FullResultsHeader
                : Properties.Resources.SummarizedResultsHeader;

            var defaultFilename = baseFilename + DateTime.Now.ToString("s").Replace(":", ".") + ".json";

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "Json file (*.json)|*.json|Text file (*.txt)|*.txt",
                FileName = defaultFilename,
                CheckPathExists = true,
                OverwritePrompt = true,
            };

            var dialogResult = saveFileDialog.ShowDialog();

            if (dialogResult == true)
            {
                try
                {
                    // The mode is set on ResultsPresenter's shared output and stays set after the
                    // export; Review and Upload set summarised mode again before they serialise.
                    ResultsPresenter.ResultsOutput.SetFullSerializingMode(fullSerializingMode);
                    string json = await ResultsPresenter.ResultsOutput.ToJson(true);
                    File.WriteAllText(saveFileDialog.FileName, json);
                }
                catch (Exception e)
                {
                    logger.Error(e, "Failed to write JSON results to file");
                    MessageBox.Show(Properties.Resources.WriteToFileErrorMessage,
                        Properties.Resources.WriteToFileErrorTitle,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Declared async void and called without await, so UploadResultsPost continues and reaches
        /// its finally block while this method may still be copying. Write failures are caught and
        /// reported here instead of reaching the caller.
        /// </summary>
        private async void SavePdfReport(Stream reportStream)
        {
            logger.Trace(MethodInfo.GetCurrentMethod().Name);
            var defaultFilename = Properties.Resources.ReportBaseFilename + "-" + DateTime.Now.ToString("s").Replace(":", ".") + ".pdf";

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "PDF file (*.pdf)|*.pdf",
                FileName = defaultFilename,
                CheckPathExists = true,
                OverwritePrompt = true,
            };

            logger.Trace("Show save file dialog");
            var dialogResult = saveFileDialog.ShowDialog();

            if (dialogResult == true)
            {
                try
                {
                    logger.Trace("Saving to file");
                    // File.Create overwrites an existing file; the OverwritePrompt on the dialog
                    // has already asked about that.
                    using (FileStream DestStream = System.IO.File.Create(saveFileDialog.FileName))
                    {
                        await reportStream.CopyToAsync(DestStream);
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, "Failed to write pdf report");
                    MessageBox.Show(Properties.Resources.WriteToFileErrorMessage,
                        Properties.Resources.WriteToFileErrorTitle, 
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }

    /// <summary>
    /// Carries the output to fill and the tests to run into ExecuteTestsToRun, which adds results
    /// and failures to ResOutput and returns the same object.
    /// </summary>
    internal class ExecuteTestsParams
    {
        public ResultsOutput ResOutput;
        public IList<ITest> testsToRun;
    }

}
