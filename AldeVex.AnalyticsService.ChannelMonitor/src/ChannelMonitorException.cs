/*
 * Defines an exception that carries an optional integer error code and debug trace alongside the
 * usual message and inner exception. Overloads that take a code chain to the message-only
 * constructors and then set the fields, so every combination ends up with the same base state. The
 * serialization constructor and GetObjectData read and write the same two keys, so both extra
 * values survive a round trip.
 */
using System;
using System.Runtime.Serialization;

namespace AldeVex.AnalyticsService.ChannelMonitor
{
	[Serializable]
	public class ChannelMonitorException : Exception
	{
		/// <summary>
		/// Sentinel for "no code supplied"; mErrorCode starts at this value, so the message-only
		/// constructors report Int32.MinValue.
		/// </summary>
		public static readonly int InvalidErrorCode = Int32.MinValue;
		private int mErrorCode = InvalidErrorCode;
		private string mDebugTrace = String.Empty;

		public ChannelMonitorException(String message)
			: base(message)
		{
		}

		public ChannelMonitorException(String message, Exception innerException)
			: base(message, innerException)
		{
		}

		public ChannelMonitorException(int errorCode, String message)
			: this(message)
		{
			mErrorCode = errorCode;
		}

		public ChannelMonitorException(int errorCode, String message, Exception innerException)
			: this(message, innerException)
		{
			mErrorCode = errorCode;
		}

		/// <summary>
		/// Chains through the code constructor, so the code is set before the trace is assigned.
		/// </summary>
		public ChannelMonitorException(int errorCode, String message, String debugTrace)
			: this(errorCode, message)
		{
			mDebugTrace = debugTrace;
		}

		public ChannelMonitorException(int errorCode, String message, String debugTrace, Exception innerException)
			: this(errorCode, message, innerException)
		{
			mDebugTrace = debugTrace;
		}

		protected ChannelMonitorException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info != null)
			{
				// These keys must match the ones written in GetObjectData, or GetInt32 and
				// GetString will throw when deserializing.
				mErrorCode = info.GetInt32("CMExErrorCode");
				mDebugTrace = info.GetString("CMExDebugTrace");
			}
		}

		public int ErrorCode
		{
			get { return mErrorCode; }
		}

		public String DebugTrace
		{
			get { return mDebugTrace; }
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			if (info != null)
			{
				info.AddValue("CMExErrorCode", mErrorCode);
				info.AddValue("CMExDebugTrace", mDebugTrace);
			}
		}
	}
}
