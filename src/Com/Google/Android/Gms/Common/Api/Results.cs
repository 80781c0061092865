using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Common.Api {
    //
    // C# Wrapper for interface com.google.android.gms.common.api.Result
    //
    public interface Result {

        /// <summary>
        /// Every result exposes a Status, and ResultCallback accepts only such types.
        /// </summary>
        Status getStatus();
    }
}
namespace Com.Google.Android.Gms.Common.Api {

    //
    // C# Wrapper for interface com.google.android.gms.common.api.ResultCallback
    //
    public interface ResultCallback<R>  where R : Result {

        void onResult(R result);
    }
}
