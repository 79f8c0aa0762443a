// Stand-in for Android's API (Mono.Android): Android.Preferences. A preference stores its value only once
// it is attached to a screen, and loads the stored value when attached.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Text;
using StandIn;

namespace Android.Preferences
{
    public class PreferenceManager : Java.Lang.Object
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Phone.Preferences;

        public PreferenceScreen CreatePreferenceScreen(Context context)
        {
            var screen = new PreferenceScreen(context);
            screen.Attach();
            return screen;
        }
    }

    public class Preference : Java.Lang.Object
    {
        bool _attached;

        public Preference(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public string Title { get; set; }

        public string Summary { get; set; }

        public string Key { get; set; }

        public ISharedPreferences SharedPreferences => _attached ? Phone.Preferences : null;

        internal virtual void Attach()
        {
            _attached = true;
            if (Key != null && Phone.Preferences.Contains(Key))
                Load(Phone.Preferences);
        }

        internal virtual void Load(ISharedPreferences preferences)
        {
        }

        internal void Persist(Func<ISharedPreferencesEditor, ISharedPreferencesEditor> put)
        {
            if (_attached && Key != null)
                put(Phone.Preferences.Edit()).Commit();
        }
    }

    public class PreferenceGroup : Preference
    {
        readonly List<Preference> _preferences = new List<Preference>();

        public PreferenceGroup(Context context) : base(context)
        {
        }

        public int PreferenceCount => _preferences.Count;

        public Preference GetPreference(int index) => _preferences[index];

        public bool AddPreference(Preference preference)
        {
            _preferences.Add(preference);
            if (SharedPreferences != null)
                preference.Attach();
            return true;
        }

        /// <summary>
        /// Android's FindPreference returns the group itself when its own key matches and searches
        /// children depth-first in order; this stub never matches its own key and checks every
        /// direct child before descending into subgroups.
        /// </summary>
        public Preference FindPreference(string key) =>
            _preferences.FirstOrDefault(p => p.Key == key) ?? _preferences.OfType<PreferenceGroup>().Select(g => g.FindPreference(key)).FirstOrDefault(p => p != null);

        internal override void Attach()
        {
            base.Attach();
            foreach (var preference in _preferences)
            {
                preference.Attach();
            }
        }
    }

    public class PreferenceScreen : PreferenceGroup
    {
        internal PreferenceScreen(Context context) : base(context)
        {
        }
    }

    public class PreferenceCategory : PreferenceGroup
    {
        public PreferenceCategory(Context context) : base(context)
        {
        }
    }

    public class CheckBoxPreference : Preference
    {
        bool _checked;

        public CheckBoxPreference(Context context) : base(context)
        {
        }

        public bool Checked
        {
            get => _checked;
            set
            {
                _checked = value;
                Persist(e => e.PutBoolean(Key, value));
            }
        }

        internal override void Load(ISharedPreferences preferences) => _checked = preferences.GetBoolean(Key, false);
    }

    public class EditTextPreference : Preference
    {
        string _text;

        public EditTextPreference(Context context) : base(context)
        {
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                Persist(e => e.PutString(Key, value));
            }
        }

        internal override void Load(ISharedPreferences preferences) => _text = preferences.GetString(Key, null);

        protected virtual void OnAddEditTextToDialogView(View dialogView, EditText editText)
        {
            ((ViewGroup)dialogView).AddView(editText);
        }

        /// <summary>
        /// What a person does: opens the preference's dialog, types the text into its field (a number
        /// field takes digits only) and presses OK.
        /// </summary>
        public void Enter(string text)
        {
            var editText = new EditText(Context) { Text = _text ?? string.Empty };
            OnAddEditTextToDialogView(new LinearLayout(Context), editText);
            editText.Text = editText.InputType.HasFlag(InputTypes.ClassNumber) ? new string(text.Where(char.IsDigit).ToArray()) : text;
            Text = editText.Text;
        }
    }

    public class ListPreference : Preference
    {
        string[] _entries = new string[0];
        string[] _entryValues = new string[0];
        string _value;

        public ListPreference(Context context) : base(context)
        {
        }

        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                Persist(e => e.PutString(Key, value));
            }
        }

        public string Entry => Array.IndexOf(_entryValues, _value) is var index && index >= 0 ? _entries[index] : null;

        public void SetEntries(string[] entries) => _entries = entries;

        public void SetEntryValues(string[] entryValues) => _entryValues = entryValues;

        internal override void Load(ISharedPreferences preferences) => _value = preferences.GetString(Key, null);

        /// <summary>
        /// What a person does: picks the entry with that text (or that value) from the list.
        /// </summary>
        public void Choose(string entry)
        {
            var index = Array.IndexOf(_entries, entry);
            Value = _entryValues[index >= 0 ? index : Array.IndexOf(_entryValues, entry)];
        }
    }

    /// <summary>
    /// Android's MultiSelectListPreference holds entries, entry values and a set of selected
    /// values; this stub has only the constructor, so nothing is loaded or persisted for it.
    /// </summary>
    public class MultiSelectListPreference : Preference
    {
        public MultiSelectListPreference(Context context) : base(context)
        {
        }
    }

    public class PreferenceActivity : Activity
    {
        public PreferenceManager PreferenceManager { get; } = new PreferenceManager();

        public PreferenceScreen PreferenceScreen { get; set; }

        public Preference FindPreference(string key) => PreferenceScreen.FindPreference(key);
    }
}
