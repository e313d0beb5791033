/*
 * Result carries a status, and ResultCallback receives one typed result once it is ready.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus();
	}

	public interface ResultCallback<R> where R : Result
	{
		/// <summary>
		/// Called when the <see cref="Result" /> is ready.
		/// </summary>
		void onResult(R arg_Result_1);
	}
}
