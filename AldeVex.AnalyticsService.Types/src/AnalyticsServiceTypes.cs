/*
 * Defines XML-serializable data types for an analytics service, covering machine and per-channel
 * resource usage, channel statuses, channel types, license key packs and video providers. The list
 * classes wrap arrays marked with XmlElement, so their items are written as repeated sibling
 * elements with no enclosing array element. Several values are held in typed private fields but
 * exposed to the serializer as formatted strings. XmlIgnore properties give code typed access to
 * the same fields. Some string setters parse leniently, while PID and CPUTime discard incoming
 * values, so those values cannot be restored by deserialization.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using NorreVio.Types;

namespace AldeVex.AnalyticsService.Types
{
	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public class MachineResourceData
	{
		/// <summary>
		/// Writes CPU as at least two integer digits and two decimals, so 5.5 becomes "05.50". The
		/// setter parses with the current culture and leaves the previous value unchanged when
		/// parsing fails.
		/// </summary>
		public string CPU
		{
			get { return mCPU.ToString("00.00"); }
			set
			{
				float cpu;
				bool success = Single.TryParse(value, out cpu);

				if (success)
					mCPU = cpu;
			}
		}

		/// <summary>
		/// XmlIgnore keeps this float out of the XML, so only the string form of CPU is serialized;
		/// both properties share mCPU.
		/// </summary>
		[XmlIgnore]
		public float CPUValue
		{
			get { return mCPU; }
			set { mCPU = value; }
		}
		public float CommittedKB
		{
			get { return mCommittedKB; }
			set { mCommittedKB = value; }
		}
		public float AvailableKB
		{
			get { return mAvailableKB; }
			set { mAvailableKB = value; }
		}
		public float PercentPagefile
		{
			get { return mPercentPagefile; }
			set { mPercentPagefile = value; }
		}
		public float PagesOutPerSecond
		{
			get { return mPagesOutPerSecond; }
			set { mPagesOutPerSecond = value; }
		}
		private float mCPU;
		private float mCommittedKB;
		private float mAvailableKB;
		private float mPercentPagefile;
		private float mPagesOutPerSecond;
	}

	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public class DeviceResourceUtilization
	{
		public MachineResourceData Current
		{
			get { return mCurrent; }
			set { mCurrent = value; }
		}

		public MachineResourceData Average
		{
			get { return mAverage; }
			set { mAverage = value; }
		}

		private MachineResourceData mCurrent;
		private MachineResourceData mAverage;
	}

	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public class ChannelStatus
	{
		public string ID;
		public string Status;
		public string StatusMessage;
		public int? StatusCode = null;
	}

	[XmlRoot(Namespace ="http://www.aldevex.com/schemas/analyticsservice")]
	public class ChannelStatusList
	{
		/// <summary>
		/// Without a wrapper, each array item becomes a ChannelStatus element directly under the
		/// root; a null array writes no such elements.
		/// </summary>
		[XmlElement(ElementName = "ChannelStatus")]
		public ChannelStatus[] ChannelStatuses
		{
			get { return mStatusList; }
			set { mStatusList = value; }
		}

		private ChannelStatus[] mStatusList;
	}

	public sealed class ChannelType
	{
		/// <summary>
		/// Writes "0x" followed by the Guid's 32 hex digits with no hyphens. The setter drops the
		/// first two characters and parses the rest, so a parse failure leaves mID as Guid.Empty.
		/// </summary>
		public string ID
		{
			get { return String.Format("0x{0}", mID.ToString("N")); }
			set
			{
				string id = value;
				id = id.Substring(2);

				ChannelType.OVTryParseExact(id, out mID);
			}
		}
		public string AnalyticsType
		{
			get { return mAnalyticsType; }
			set { mAnalyticsType = value; }
		}
		[XmlIgnore]
		public Guid IDEx
		{
			get { return mID; }
		}

		private Guid mID = Guid.Empty;
		private string mAnalyticsType = String.Empty;

		public ChannelType()
		{
		}

		public ChannelType(Guid channelId, string anaType)
		{
			mID = channelId;
			mAnalyticsType = anaType;
		}

		/// <summary>
		/// Uses the Guid string constructor, which accepts several formats, including the
		/// hyphen-free one written by ID. Any exception becomes false with result left as
		/// Guid.Empty.
		/// </summary>
		public static bool OVTryParseExact(string input, out Guid result)
		{
			result = Guid.Empty;
			try
			{
				result = new Guid(input);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}

	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public sealed class ChannelTypeList
	{
		[XmlElement(ElementName = "ChannelType")]
		public ChannelType[] ChannelTypes
		{
			get { return mChannelTypes; }
			set { mChannelTypes = value; }
		}

		[XmlIgnore]
		public List<Guid> ChannelIDs
		{
			get
			{
				List<Guid> result = new List<Guid>();
				// Returns an empty list when no ChannelType elements were deserialized,
				// since the array is then null.
				if (mChannelTypes != null)
				foreach (ChannelType ch in mChannelTypes)
				{
					// Keeps the array order; entries whose ID failed to parse contribute
					// Guid.Empty.
					result.Add(ch.IDEx);
				}
				return result;
			}
		}

		private ChannelType[] mChannelTypes;

		public ChannelTypeList()
		{
		}

		public ChannelTypeList(ChannelType[] types)
		{
			mChannelTypes = types;
		}
	}

	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public sealed class License
	{
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}
		public int Number
		{
			get { return mNumber; }
			set { mNumber = value; }
		}

		private string mName = string.Empty;
		/// <summary>
		/// -1 marks a License with no number assigned, as with the parameterless constructor used
		/// by the serializer.
		/// </summary>
		private int mNumber = -1;

		public License()
		{
		}

		public License(string type, int max)
		{
			mName = type;
			mNumber = max;
		}
	}

	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public sealed class KeyPack
	{
		/// <summary>
		/// Returns an empty string when no expiration is set. Otherwise the format gives
		/// millisecond precision and a literal trailing 'Z'.
		/// </summary>
		public string ExpirationDate
		{
			get
			{
				if (mExpirationDate.HasValue)
					return mExpirationDate.Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
				else
					return string.Empty;
			}
			set
			{
				DateTime result;
				// AdjustToUniversal keeps the parsed time in UTC, so the getter's literal 'Z' is
				// written after the same UTC clock time that was read.
				DateTime.TryParseExact(value,
					"yyyy-MM-dd'T'HH:mm:ss.fff'Z'",
					CultureInfo.InvariantCulture,
					DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
					out result);
				mExpirationDate = result;
			}
		}
		public int MaximumAllowed
		{
			get { return mMaxAllowed; }
			set { mMaxAllowed = value; }
		}
		public License[] Licenses
		{
			get { return mLicenses; }
			set { mLicenses = value; }
		}

		private DateTime? mExpirationDate;
		private int mMaxAllowed = -1;
		/// <summary>
		/// Starts as an empty array so a default KeyPack exposes a non-null Licenses; the
		/// three-argument constructor replaces it with whatever is passed.
		/// </summary>
		private License[] mLicenses = new License[0];

		public KeyPack()
		{
		}
		public KeyPack(DateTime? expirationDate, int maxChannels, License[] licenses)
		{
			mExpirationDate = expirationDate;
			mMaxAllowed = maxChannels;
			mLicenses = licenses;
		}
	}

	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public class VideoProvider
	{
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}
		public string Template
		{
			get { return mTemplate; }
			set { mTemplate = value; }
		}
		public string Version
		{
			get { return mVersion; }
			set { mVersion = value; }
		}

		private string mName;
		private string mTemplate;
		private string mVersion;

		public VideoProvider() {}
		public VideoProvider(string name, string connTemplate, string version)
		{
			mName = name;
			mTemplate = connTemplate;
			mVersion = version;
		}
	}
	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public class VideoProviderList
	{
		[XmlElement(ElementName = "VideoProvider")]
		public VideoProvider[] VideoProviders
		{
			get { return mVideoProviders; }
			set { mVideoProviders = value; }
		}

		private VideoProvider[] mVideoProviders;

		public VideoProviderList() {}
		public VideoProviderList(VideoProvider[] providerArray)
		{
			mVideoProviders = providerArray;
		}
	}
	
	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public class ChannelResourceData
	{
		/// <summary>
		/// An unset CPU reads as an empty string, not "00.00". The parsed float is widened into the
		/// double? field.
		/// </summary>
		public string CPU
		{
			get
			{
				if (!mCPU.HasValue)
					return string.Empty;
				return mCPU.Value.ToString("00.00");
			}
			set
			{
				float cpu;
                if (Single.TryParse(value, out cpu))
                    mCPU = cpu;
			}
		}
		[XmlIgnore]
		public double? CPUValue
		{
			get { return mCPU; }
			set { mCPU = value; }
		}

		/// <summary>
		/// TimeSpan.ToString writes a value such as "00:01:30" for 90 seconds. Returning null lets
		/// the serializer omit the element. The setter ignores its input, so SetCPUTime is the only
		/// way to assign this value.
		/// </summary>
		public string CPUTime
		{
			get {
				if (!mCPUTime.HasValue)
					return null;
				return mCPUTime.ToString();
			}
			set
			{

			}
		}
		public void SetCPUTime(TimeSpan val)
		{
			this.mCPUTime = val;
		}
		public long WorkingSet
		{
			get { return mWorkingSet; }
			set { mWorkingSet = value; }
		}
		public long PeakWorkingSet
		{
			get { return mPeakWorkingSet; }
			set { mPeakWorkingSet = value; }
		}
		public long PagedMemory
		{
			get { return mPagedMemory; }
			set { mPagedMemory = value; }
		}
		public long PeakPagedMemory
		{
			get { return mPeakPagedMemory; }
			set { mPeakPagedMemory = value; }
		}

		private long mWorkingSet;
		private long mPeakWorkingSet;
		private long mPagedMemory;
		private long mPeakPagedMemory;
		private double? mCPU = null;
		private TimeSpan? mCPUTime = null;
	}

	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public class ChannelResourceUtilization : XLinkBase
	{
		/// <summary>
		/// Null for an unset PID lets the serializer omit the element. Incoming values are
		/// discarded, so PIDValue is the only way to set it.
		/// </summary>
		public string PID
		{
			get
			{
				if (!mPID.HasValue)
					return null;

				return mPID.Value.ToString();
			}
			set
			{
			}
		}
		[XmlIgnore]
		public int? PIDValue
		{
			get { return mPID; }
			set { mPID = value; }
		}

		public string ChannelID
		{
			get { return mChannelId; }
			set { mChannelId = value; }
		}
		public ChannelResourceData Current
		{
			get { return mCurrent; }
			set { mCurrent = value; }
		}
		public ChannelResourceData Average
		{
			get { return mAverage; }
			set { mAverage = value; }
		}

		private ChannelResourceData mCurrent;
		private ChannelResourceData mAverage;
		private string mChannelId;
		private int? mPID = null;
	}

	[XmlRoot(Namespace = "http://www.aldevex.com/schemas/analyticsservice")]
	public class ChannelResourceUtilizationList
	{
		/// <summary>
		/// Each ChannelResourceUtilization is written as a direct child element, as in the other
		/// list types.
		/// </summary>
		[XmlElement(ElementName = "ChannelResourceUtilization")]
		public ChannelResourceUtilization[] ChannelData
		{
			get { return mDataList; }
			set { mDataList = value; }
		}

		private ChannelResourceUtilization[] mDataList;
	}
}
