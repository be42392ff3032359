// Stand-in for Acr.UserDialogs, which no registry serves here: a shown dialog stays open in
// UserDialogs.Open until the user's part answers it, and the answer runs the config's callbacks as
// the real dialog would (OK is refused while OnTextChanged says the text is not valid). Only the
// members the app calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);

        IDisposable Alert(AlertConfig config);

        IDisposable Prompt(PromptConfig config);
    }

    public class AlertConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = "Ok";

        public Action OnAction { get; set; }

        public AlertConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public AlertConfig SetMessage(string message)
        {
            Message = message;
            return this;
        }

        public AlertConfig SetOkText(string okText)
        {
            OkText = okText;
            return this;
        }

        public AlertConfig SetAction(Action action)
        {
            OnAction = action;
            return this;
        }
    }

    public class PromptConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        public Action<PromptTextChangedArgs> OnTextChanged { get; set; }

        public Action<PromptResult> OnAction { get; set; }
    }

    public class PromptTextChangedArgs
    {
        public string Value { get; set; }

        public bool IsValid { get; set; } = true;
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string value)
        {
            Ok = ok;
            Value = value;
        }

        public bool Ok { get; }

        public string Value { get; }
    }

    /// <summary>
    /// One dialog on the screen, answered by the user's part.
    /// </summary>
    public class ShownDialog : IDisposable
    {
        private readonly Action<bool, string> _answer;
        private readonly Func<string, bool> _textChanged;

        internal ShownDialog(string title, string message, bool isPrompt, Action<bool, string> answer, Func<string, bool> textChanged)
        {
            Title = title;
            Message = message;
            IsPrompt = isPrompt;
            _answer = answer;
            _textChanged = textChanged;
            Type(string.Empty);
        }

        public string Title { get; }

        public string Message { get; }

        public bool IsPrompt { get; }

        public string Text { get; private set; }

        public bool CanOk { get; private set; }

        public void Type(string text)
        {
            Text = text;
            CanOk = _textChanged(text);
        }

        /// <summary>
        /// Presses OK; refused (false, the dialog stays open) while the text is not valid.
        /// </summary>
        public bool Ok()
        {
            if (!CanOk)
            {
                return false;
            }
            Close(true);
            return true;
        }

        public void Cancel()
        {
            Close(false);
        }

        public void Dispose()
        {
            UserDialogs.Remove(this);
        }

        private void Close(bool ok)
        {
            if (UserDialogs.Remove(this))
            {
                _answer(ok, Text);
            }
        }
    }

    public class UserDialogs : IUserDialogs
    {
        private static readonly List<ShownDialog> Shown = new List<ShownDialog>();

        /// <summary>
        /// On Android, the library's Instance throws until UserDialogs.Init is given an activity or
        /// application; here it is ready from the start and there is no Init.
        /// </summary>
        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// The dialogs open now, oldest first.
        /// </summary>
        public static IReadOnlyList<ShownDialog> Open
        {
            get
            {
                lock (Shown)
                {
                    return Shown.ToList();
                }
            }
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            return Alert(new AlertConfig { Message = message, Title = title, OkText = okText ?? "Ok" });
        }

        public IDisposable Alert(AlertConfig config)
        {
            return Show(new ShownDialog(config.Title, config.Message, false, (ok, text) => config.OnAction?.Invoke(), text => true));
        }

        public IDisposable Prompt(PromptConfig config)
        {
            return Show(new ShownDialog(config.Title, config.Message, true,
                (ok, text) => config.OnAction?.Invoke(new PromptResult(ok, text)),
                text =>
                {
                    var args = new PromptTextChangedArgs { Value = text };
                    config.OnTextChanged?.Invoke(args);
                    return args.IsValid;
                }));
        }

        internal static bool Remove(ShownDialog dialog)
        {
            lock (Shown)
            {
                return Shown.Remove(dialog);
            }
        }

        private static ShownDialog Show(ShownDialog dialog)
        {
            lock (Shown)
            {
                Shown.Add(dialog);
            }
            // Every alert and prompt is also written to standard output here; the library only
            // shows it on screen.
            Console.WriteLine($"Dialog: {dialog.Title} | {dialog.Message}");
            return dialog;
        }
    }
}
