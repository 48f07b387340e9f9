// Stand-in for Google Play Core's tasks and in-app review (Android is not on this machine): there is
// no Play Store here, so a review flow request completes unsuccessfully and no review is shown.
using System;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Com.Google.Android.Play.Core.Tasks
{
	public interface IOnCompleteListener : IJavaObject
	{
		void OnComplete(Task task);
	}

	public abstract class Task : Java.Lang.Object
	{
		public abstract bool IsComplete { get; }
		public abstract bool IsSuccessful { get; }
		public abstract Java.Lang.Object GetResult(Java.Lang.Class exceptionType);
		public abstract Task AddOnCompleteListener(IOnCompleteListener listener);
	}

	/// <summary>A task that has already finished, with a result or with a failure.</summary>
	sealed class FinishedTask : Task
	{
		readonly Java.Lang.Object _result;
		readonly Exception _failure;

		public FinishedTask(Java.Lang.Object result, Exception failure)
		{
			_result = result;
			_failure = failure;
		}

		public override bool IsComplete => true;
		public override bool IsSuccessful => _failure == null;

		public override Java.Lang.Object GetResult(Java.Lang.Class exceptionType)
			=> _failure == null ? _result : throw new InvalidOperationException("The task failed.", _failure);

		public override Task AddOnCompleteListener(IOnCompleteListener listener)
		{
			listener.OnComplete(this);
			return this;
		}
	}
}

namespace Com.Google.Android.Play.Core.Review
{
	using Com.Google.Android.Play.Core.Tasks;

	public class ReviewInfo : Java.Lang.Object
	{
	}

	public interface IReviewManager : IJavaObject
	{
		Task RequestReviewFlow();
		Task LaunchReviewFlow(Activity activity, ReviewInfo reviewInfo);
	}

	public static class ReviewManagerFactory
	{
		public static IReviewManager Create(Context context) => new NoStoreReviewManager();

		sealed class NoStoreReviewManager : Java.Lang.Object, IReviewManager
		{
			public Task RequestReviewFlow() => new FinishedTask(null, new InvalidOperationException("No Play Store on this device."));

			public Task LaunchReviewFlow(Activity activity, ReviewInfo reviewInfo) => new FinishedTask(null, null);
		}
	}
}
