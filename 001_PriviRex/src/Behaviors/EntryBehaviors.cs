/*
 * Entry behaviours that rewrite text from inside TextChanged: one cuts text to a length, and one
 * inserts a mask's literal characters. Setting Text raises TextChanged again, so each handler
 * stops once the text already fits. An attached property holds an underline colour for triggers to
 * set.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace PriviRex.Behaviors
{
    /// <summary>
    /// Cuts the entry's text to MaxLength characters.
    /// </summary>
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text re-enters this handler with text of exactly MaxLength, which passes. At
            // the default of 0, any text is cut to empty; a negative MaxLength makes Substring
            // throw.
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
            }
        }
    }

    /// <summary>
    /// Puts the literal characters of Mask (every character but X) into the typed text, e.g. with
    /// "+7 (XXX) XXX-XXXX" the text "+7 (7011234567" becomes "+7 (701) 123-4567".
    /// </summary>
    public class PhoneMaskBehaviour : Behavior<Entry>
    {
        private string _mask = string.Empty;
        /// <summary>
        /// Maps each mask position that is not an X to its fixed character; it is refilled whenever
        /// Mask is set.
        /// </summary>
        private readonly Dictionary<int, char> _literals = new Dictionary<int, char>();

        public string Mask
        {
            get { return _mask; }
            set
            {
                _mask = value ?? string.Empty;
                _literals.Clear();
                for (var i = 0; i < _mask.Length; i++)
                {
                    if (_mask[i] != 'X')
                    {
                        _literals[i] = _mask[i];
                    }
                }
            }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var text = entry.Text;
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // Text that is too long is cut, and the method returns, because the assignment
            // re-enters this handler with the shorter text.
            if (text.Length > _mask.Length)
            {
                entry.Text = text.Substring(0, _mask.Length);
                return;
            }

            // text.Length is read on each pass, so an insertion lengthens the loop, and the next
            // position checks the shifted text. With the mask in the summary, typing "8" gives
            // "+8", then "+78", then "+7 8", and finally "+7 (8".
            for (var i = 0; i < text.Length; i++)
            {
                if (_literals.TryGetValue(i, out var literal) && text[i] != literal)
                {
                    text = text.Insert(i, literal.ToString());
                }
            }

            if (text.Length > _mask.Length)
            {
                text = text.Substring(0, _mask.Length);
            }

            // Without this check, the assignment would re-enter the handler forever; the second
            // pass finds nothing to insert and stops here.
            if (entry.Text != text)
            {
                entry.Text = text;
            }
        }
    }

    /// <summary>
    /// The colour of an entry's underline, set by triggers when its value is not valid.
    /// </summary>
    public static class LineColorBehavior
    {
        public static readonly BindableProperty LineColorProperty =
            BindableProperty.CreateAttached("LineColor", typeof(Color), typeof(LineColorBehavior), Color.Default);

        public static Color GetLineColor(BindableObject view)
        {
            return (Color)view.GetValue(LineColorProperty);
        }

        public static void SetLineColor(BindableObject view, Color value)
        {
            view.SetValue(LineColorProperty, value);
        }
    }
}
