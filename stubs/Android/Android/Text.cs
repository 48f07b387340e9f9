// Stand-in for Mono.Android's Android.Text (Android is not on this machine): input types, text events
// and transformation methods, as plain values.
using System;
using System.Net;
using System.Text.RegularExpressions;
using Android.Runtime;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 0x1,
		ClassNumber = 0x2,
		TextVariationPassword = 0x80,
		TextVariationVisiblePassword = 0x90,
		TextFlagNoSuggestions = 0x80000,
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(string editable) { Editable = editable; }
		public string Editable { get; }
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public string Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}
}

namespace Android.Text.Method
{
	public interface ITransformationMethod : IJavaObject
	{
	}

	public interface IMovementMethod : IJavaObject
	{
	}

	/// <summary>Lets a text view's text scroll; nothing is drawn here.</summary>
	public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
	{
	}
}

namespace Android.Text
{
	public enum FromHtmlOptions
	{
		ModeLegacy = 0,
		ModeCompact = 63,
	}

	public interface ISpanned : Java.Lang.ICharSequence
	{
	}

	/// <summary>Turns HTML into the text it shows: line breaks and paragraphs become new lines, other
	/// tags go and entities are decoded; the styles are not kept, since nothing is drawn.</summary>
	public static class Html
	{
		public static ISpanned FromHtml(string source, FromHtmlOptions flags)
		{
			var text = Regex.Replace(source ?? string.Empty, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
			return new Spanned(WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty)).Trim());
		}

		sealed class Spanned : Java.Lang.Object, ISpanned
		{
			readonly string _text;

			public Spanned(string text) { _text = text; }

			public override string ToString() => _text;
		}
	}
}
