/*
 * Binds the Java job service com/batch/android/BatchPushJobService so that the Android job
 * scheduler can run it and managed code can subclass it. OnStartJob and OnStopJob forward to the
 * Java implementations through JNI. The static n_ callbacks and their cached delegates let calls
 * from Java reach managed overrides, turning raw references into peers first. The parameterless
 * constructor either adopts an existing Java instance or creates a new one, and every call goes
 * through the shared _members table.
 */
using System;
using Android.App.Job;
using Android.Runtime;
using Java.Interop;

namespace Com.Batch.Android
{
    /// <summary>
    /// DoNotGenerateAcw tells the build to emit no extra Java wrapper class, so the existing Java
    /// class serves as the Java side of this peer.
    /// </summary>
    [global::Android.Runtime.Register("com/batch/android/BatchPushJobService", DoNotGenerateAcw = true)]
    public class BatchPushJobService : global::Android.App.Job.JobService
    {
        static Delegate cb_onStartJob_Landroid_app_job_JobParameters_;
#pragma warning disable 0169
        /// <summary>
        /// Creates the delegate on first request and reuses it afterward. The Register attribute on
        /// OnStartJob names this method, which is how the runtime finds it.
        /// </summary>
        static Delegate GetOnStartJob_Landroid_app_job_JobParameters_Handler() {
            if (cb_onStartJob_Landroid_app_job_JobParameters_ == null)
                cb_onStartJob_Landroid_app_job_JobParameters_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, bool>) n_OnStartJob_Landroid_app_job_JobParameters_);
            return cb_onStartJob_Landroid_app_job_JobParameters_;
        }

        /// <summary>
        /// Java calls this entry point. It resolves the service and the JobParameters to managed
        /// peers without taking ownership, then calls OnStartJob virtually, so a managed override
        /// runs if present. The result goes back to Java unchanged.
        /// </summary>
        static bool n_OnStartJob_Landroid_app_job_JobParameters_(IntPtr jnienv, IntPtr native__this, IntPtr native_jobParameters)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushJobService> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            var jobParameters = global::Java.Lang.Object.GetObject<global::Android.App.Job.JobParameters> (native_jobParameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            return __this.OnStartJob (jobParameters);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushJobService']/method[@name='onStartJob' and count(parameter)=1 and parameter[1][@type='android.app.job.JobParameters']]"
        [global::Android.Runtime.Register("onStartJob", "(Landroid/app/job/JobParameters;)Z", "GetOnStartJob_Landroid_app_job_JobParameters_Handler")]
        public override unsafe bool OnStartJob(JobParameters jobParameters)
        {
            var __args = stackalloc JniArgumentValue [1];
            // A null jobParameters reaches Java as a null reference.
            __args [0] = new JniArgumentValue (jobParameters == null ? IntPtr.Zero : jobParameters.Handle);
            var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("onStartJob.(Landroid/app/job/JobParameters;)Z", this, __args);
            // Only the handle went to Java, so this keeps jobParameters alive until the call
            // returns. For a JobService, a true result means the work continues after onStartJob
            // returns.
            GC.KeepAlive(jobParameters);
            return __rm;
        }

        static Delegate cb_onStopJob_Landroid_app_job_JobParameters_;
#pragma warning disable 0169
        /// <summary>
        /// Works the same way as the start handler, for onStopJob.
        /// </summary>
        static Delegate GetOnStopJob_Landroid_app_job_JobParameters_Handler()
        {
            if (cb_onStopJob_Landroid_app_job_JobParameters_ == null)
                cb_onStopJob_Landroid_app_job_JobParameters_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, bool>)n_OnStopJob_Landroid_app_job_JobParameters_);
            return cb_onStopJob_Landroid_app_job_JobParameters_;
        }

        /// <summary>
        /// Mirrors the start callback: it resolves both peers without ownership and dispatches to
        /// the possibly overridden OnStopJob.
        /// </summary>
        static bool n_OnStopJob_Landroid_app_job_JobParameters_(IntPtr jnienv, IntPtr native__this, IntPtr native_jobParameters)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Batch.Android.BatchPushJobService>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            var jobParameters = global::Java.Lang.Object.GetObject<global::Android.App.Job.JobParameters>(native_jobParameters, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            return __this.OnStopJob(jobParameters);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushJobService']/method[@name='onStopJob' and count(parameter)=1 and parameter[1][@type='android.app.job.JobParameters']]"
        [global::Android.Runtime.Register("onStopJob", "(Landroid/app/job/JobParameters;)Z", "GetOnStopJob_Landroid_app_job_JobParameters_Handler")]
        public override unsafe bool OnStopJob(global::Android.App.Job.JobParameters jobParameters)
        {
            var __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(jobParameters == null ? IntPtr.Zero : jobParameters.Handle);
            // For onStopJob, the returned boolean tells the job scheduler whether to reschedule
            // the job.
            var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod("onStopJob.(Landroid/app/job/JobParameters;)Z", this, __args);
            GC.KeepAlive(jobParameters);
            return __rm;
        }

        /// <summary>
        /// The runtime uses this constructor to wrap a Java service it already holds. The transfer
        /// argument decides ownership of the reference.
        /// </summary>
        protected BatchPushJobService(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.batch.android']/class[@name='BatchPushJobService']/constructor[@name='BatchPushJobService' and count(parameter)=0]"
        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe BatchPushJobService()
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means Java created this service first, so the peer is already bound
            // and no new Java object is made.
            if (Handle != IntPtr.Zero)
                return;

            const string __id = "()V";
            // Allocation, then SetHandle, then FinishCreateInstance must run in this order. The
            // peer has to own the new reference before the Java no-argument constructor runs.
            var __r = _members.InstanceMethods.StartCreateInstance(__id, ((object)this).GetType(), null);
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance(__id, this, null);
        }

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// One table is shared by all instances. It binds the Java class name to this type and
        /// resolves the methods used by OnStartJob, OnStopJob and the constructor.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/batch/android/BatchPushJobService", typeof(BatchPushJobService));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }
    }
}
