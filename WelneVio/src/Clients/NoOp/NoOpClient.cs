/*
 * Stands in for the SDK client with an implementation of every IClient member in which all calls
 * except one return at once. Logging, lifecycle, navigation, commerce, event and last-chance
 * exception calls ignore their arguments, so nothing is queued, stored or sent. The one exception
 * is ChangeOptOutPreferences, which still passes the user's choice to the shared OptOutManager
 * singleton. Because none of the ignored arguments are ever read, callers may pass null messages,
 * exceptions or dictionaries without error.
 */
using System;
using System.Collections.Generic;
using WelneVio.Models.Exceptions;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Storage;
using Windows.Foundation.Collections;
using WelneVio.Internals;

namespace WelneVio.Clients.NoOp
{
    /// <summary>
    /// Used when the entire SDK is turned OFF
    /// </summary>
    sealed class NoOpClient : IClient
    {
        #region log something

        /// <summary>
        /// The four overloads of each log level (Trace, Info, Debug, Error, Fatal) differ only in
        /// whether an exception or a state dictionary is supplied, and each discards all of them
        /// unread.
        /// </summary>
        public void Trace(string message)
        {
            return;
        }

        public void Trace(string message, IDictionary<string, string> state)
        {
            return;
        }

        public void Trace(string message, Exception exception)
        {
            return;
        }

        public void Trace(string message, Exception exception, IDictionary<string, string> state)
        {
            return;
        }

        public void Info(string message)
        {
            return;
        }

        public void Info(string message, IDictionary<string, string> state)
        {
            return;
        }

        public void Info(string message, Exception exception)
        {
            return;
        }

        public void Info(string message, Exception exception, IDictionary<string, string> state)
        {
            return;
        }

        public void Debug(string message)
        {
            return;
        }

        public void Debug(string message, IDictionary<string, string> state)
        {
            return;
        }

        public void Debug(string message, Exception exception)
        {
            return;
        }

        public void Debug(string message, Exception exception, IDictionary<string, string> state)
        {
            return;
        }

        public void Error(string message)
        {
            return;
        }

        public void Error(string message, IDictionary<string, string> state)
        {
            return;
        }

        public void Error(string message, Exception exception)
        {
            return;
        }

        public void Error(string message, Exception exception, IDictionary<string, string> state)
        {
            return;
        }

        public void Fatal(string message)
        {
            return;
        }

        public void Fatal(string message, IDictionary<string, string> state)
        {
            return;
        }

        public void Fatal(string message, Exception exception)
        {
            return;
        }

        public void Fatal(string message, Exception exception, IDictionary<string, string> state)
        {
            return;
        }

        /// <summary>
        /// A prebuilt log object is dropped as well, so nothing reaches a queue or file through
        /// this path either.
        /// </summary>
        public void Log(Models.Log log)
        {
            return;
        }

        #endregion

        #region lifecycle

        /// <summary>
        /// Lifecycle notifications keep no state here, so calls in any order are accepted, for
        /// example AppResume without AppSuspend, or several AppStart calls.
        /// </summary>
        public void AppStart()
        {
            return;
        }

        public void AppSuspend()
        {
            return;
        }

        public void AppExit()
        {
            return;
        }

        public void AppResume()
        {
            return;
        }

        /// <summary>
        /// No session is tracked, so EndSession without a matching StartSession is harmless.
        /// </summary>
        public void StartSession()
        {
            return;
        }

        public void EndSession()
        {
            return;
        }

        #endregion

        #region navigation

        /// <summary>
        /// Page names are not written anywhere, including BackingStore.CurrentPageName, so readers
        /// of the current page see whatever value was last stored there.
        /// </summary>
        public void EnterPage(string page)
        {
            return;
        }

        public void ExitPage(string page)
        {
            return;
        }

        public void SearchRequested(string page, string query)
        {
            return;
        }

        public void ShareStarted(string page)
        {
            return;
        }

        public void ShareCompleted(string page)
        {
            return;
        }

        public void ShareCancelled(string page)
        {
            return;
        }

        #endregion

        #region commerce

        /// <summary>
        /// Purchase and trial conversion objects are accepted and ignored, so no commerce events
        /// are recorded while this client is active.
        /// </summary>
        public void InAppPurchaseCancelled(InAppPurchase purchase)
        {
            return;
        }

        public void InAppPurchaseComplete(InAppPurchase purchase)
        {
            return;
        }

        public void TrialConversionOfferShown(TrialConversion purchase)
        {
            return;
        }

        public void TrialConversionOfferDismissed(TrialConversion purchase)
        {
            return;
        }

        public void TrialConversionOfferSelected(TrialConversion purchase)
        {
            return;
        }

        public void TrialConversionComplete(TrialConversion purchase)
        {
            return;
        }

        public void TrialConversionCancelled(TrialConversion purchase)
        {
            return;
        }

        public void InAppPurchaseOfferShown(InAppPurchase purchase)
        {
            return;
        }

        public void InAppPurchaseOfferDismissed(InAppPurchase purchase)
        {
            return;
        }

        public void InAppPurchaseSelected(InAppPurchase purchase)
        {
            return;
        }

        #endregion

        #region events

        /// <summary>
        /// The orientation is not copied into BackingStore.DeviceOrientation, which keeps its
        /// previous value.
        /// </summary>
        public void OrientationChanged(string page, DeviceOrientation orientation)
        {
            return;
        }

        public void InputFieldSelected(string page, string fieldName)
        {
            return;
        }

        public void InputFieldUnselected(string page, string fieldName)
        {
            return;
        }

        public void InputFieldTextEntered(string page, string fieldName)
        {
            return;
        }

        public void InputFormSubmitted(string page, string formName)
        {
            return;
        }

        /// <summary>
        /// Session events with or without a parameter dictionary are both dropped.
        /// </summary>
        public void SessionEvent(string eventName)
        {
            return;
        }

        public void SessionEvent(string eventName, IDictionary<string, string> parameters)
        {
            return;
        }

        #endregion

        #region opt out

        /// <summary>
        /// Unlike the other members, this one does real work, so a user can still change the
        /// opt-out preference while this client is active.
        /// </summary>
        public void ChangeOptOutPreferences(bool optOut)
        {
            // The try keeps a failure in OptOutManager from reaching the app that called the SDK;
            // the call simply ends after the error is reported.
            try
            {
                OptOutManager.Instance.SetOptOut(optOut);
            }
            catch (Exception e)
            {
                // Errors go to LoggingManager.Instance, which, as LoggingManager sets it up, is a
                // NoOpLogger that discards them.
                Internals.InternalErrorLogging.LoggingManager.Instance.LogError("NoOpClient Error - attempting to save opt-out preferences for user", e);
            }
        }

        #endregion

        #region last chance exceptions

        /// <summary>
        /// Crash records are not saved, so ReportLastChanceExceptions has nothing stored by this
        /// client to report.
        /// </summary>
        public void SaveLastChanceException(LastChanceExceptionRecord lastChanceException)
        {
            return;
        }

        public void ReportLastChanceExceptions()
        {
            return;
        }

        #endregion

        #region WinRT

        /// <summary>
        /// These overloads take WinRT PropertySet values in place of IDictionary state and are
        /// ignored in the same way.
        /// </summary>
        public void Trace(string message, PropertySet state)
        {
            return;
        }

        public void Trace(string message, System.Exception exception, PropertySet state)
        {
            return;
        }

        public void Info(string message, PropertySet state)
        {
            return;
        }

        public void Info(string message, System.Exception exception, PropertySet state)
        {
            return;
        }

        public void Debug(string message, PropertySet state)
        {
            return;
        }

        public void Debug(string message, System.Exception exception, PropertySet state)
        {
            return;
        }

        public void Error(string message, PropertySet state)
        {
            return;
        }

        public void Error(string message, System.Exception exception, PropertySet state)
        {
            return;
        }

        public void Fatal(string message, PropertySet state)
        {
            return;
        }

        public void Fatal(string message, System.Exception exception, PropertySet state)
        {
            return;
        }

        public void SessionEvent(string eventName, PropertySet parameters)
        {
            return;
        }

        #endregion
    }
}
