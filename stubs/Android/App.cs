// Stand-in for Mono.Android's Android.App: activities and alert dialogs.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        internal View Content;

        public string Title { get; set; } = "";

        public MenuInflater MenuInflater { get; } = new MenuInflater();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void PerformCreate() => OnCreate(null);

        public void SetContentView(int layoutResID)
        {
            Content = LayoutInflater.From(this).Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);

        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void Finish()
        {
            Host.Finish(this);
        }

        public void FinishAffinity()
        {
            foreach (var activity in Host.Activities.ToList())
                Host.Finish(activity);
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        internal string Title;
        internal string Message;
        internal (string Text, EventHandler<DialogClickEventArgs> Handler)[] Buttons = new (string, EventHandler<DialogClickEventArgs>)[2];

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            public AlertDialog Create() => new AlertDialog();
        }

        public bool IsShowing => Host.Dialogs.Contains(this);

        public void SetTitle(string title) => Title = title;

        public void SetMessage(string message) => Message = message;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[0] = (text, handler);

        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[1] = (text, handler);

        /// <summary>
        /// The argument is ignored in this stub; in Android, true lets a touch outside the dialog
        /// cancel it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public void Show()
        {
            Host.Dialogs.Remove(this);
            Host.Dialogs.Add(this);
        }

        public void Dismiss()
        {
            Host.Dialogs.Remove(this);
        }

        // pressing a button dismisses the dialog, then runs its handler
        internal void Press(string text)
        {
            var button = Buttons.FirstOrDefault(b => b.Text == text);
            if (button.Text == null)
                throw new ArgumentException("the dialog has no button " + text);
            Dismiss();
            button.Handler?.Invoke(this, new DialogClickEventArgs());
        }
    }
}
