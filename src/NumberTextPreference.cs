/*
 * Adds a text preference whose dialog field accepts only numbers, set each time the edit box is
 * added to the dialog. DefaultSummaryText falls back to the current Summary until a value is
 * assigned, and assigning null restores that fallback.
 */
using Android.Content;
using Android.Preferences;
using Android.Util;
using Android.Widget;
using Android.Views;

namespace MyBatteryMonitor
{
    public class NumberTextPreference : EditTextPreference
    {
        string _defaultSummaryText;
        public NumberTextPreference(Context context) : base(context)
        {
        }

        protected override void OnAddEditTextToDialogView(View dialogView, EditText editText)
        {
            base.OnAddEditTextToDialogView(dialogView, editText);
            // ClassNumber with no flags allows digits only, with no sign or decimal point.
            editText.InputType = Android.Text.InputTypes.ClassNumber;
        }

        public string DefaultSummaryText
        { 
            get
            {
                if (_defaultSummaryText == null)
                    return Summary;

                return _defaultSummaryText;
            }
            set
            {
                _defaultSummaryText = value;
            }
        }
    }
}
