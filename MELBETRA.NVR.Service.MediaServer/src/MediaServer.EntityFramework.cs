/*
 * Stores and tracks media-server device rows with Entity Framework's ObjectContext API.
 * avm600systemEntities is the context: it builds its one entity set query on first access and
 * keeps it, and it queues new rows for insert through AddToavmediaserver. Each avmediaserver
 * property setter brackets its field write with change notifications, so the context learns the
 * old and new value of every edit. The same objects carry DataContract and Serializable
 * attributes, so they can also be sent as messages or serialized.
 */
using System;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.ServiceModel;
using System.Runtime.Serialization;

// Marks the assembly as holding the model's entity types, for EF to map them by their attributes.
[assembly: EdmSchemaAttribute()]

namespace MELBETRA.NVR.Service
{
    public class avm600systemEntities : ObjectContext
    {
        /// <summary>
        /// Reads the connection string named avm600systemEntities from configuration; the second
        /// argument sets the default container, so entity set names like "[avmediaserver]" resolve
        /// without a container prefix.
        /// </summary>
        public avm600systemEntities()
            : base("name=avm600systemEntities", "avm600systemEntities")
        {
        }
        
        public avm600systemEntities(string connectionString)
            : base(connectionString, "avm600systemEntities")
        {
        }
        
        /// <summary>
        /// Uses a connection the caller has already built, for example to share one connection
        /// across contexts.
        /// </summary>
        public avm600systemEntities(EntityConnection connection)
            : base(connection, "avm600systemEntities")
        {
        }

        /// <summary>
        /// Returns the same ObjectQuery on every call; the query runs against the store only when
        /// it is enumerated, so each enumeration reads current rows.
        /// </summary>
        public ObjectQuery<avmediaserver> avmediaserver
        {
            get
            {
                // The first access builds the Entity SQL query and later accesses reuse the cached
                // instance.
                if ((_avmediaserver == null))
                {
                    _avmediaserver = base.CreateQuery<avmediaserver>("[avmediaserver]");
                }
                return _avmediaserver;
            }
        }
        private ObjectQuery<avmediaserver> _avmediaserver;

        /// <summary>
        /// The entity is put in the Added state and is inserted only when SaveChanges runs on this
        /// context; the set name must match the one the query uses.
        /// </summary>
        public void AddToavmediaserver(avmediaserver avmediaserver)
        {
            base.AddObject("avmediaserver", avmediaserver);
        }
    }
    
    /// <summary>
    /// Namespace and Name must match the conceptual model's entity type, or EF cannot map this
    /// class; IsReference=true keeps object identity when the entity is serialized.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="avm600systemModel", Name="avmediaserver")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class avmediaserver : EntityObject
    {
        /// <summary>
        /// Sets only the properties marked non-nullable, so SourceMRL, SourceUserId, SourceUserPw,
        /// StreamingURL, UnicastPort, ScaledSourceCh and ScaledStreamingURL stay null. Each
        /// assignment goes through the tracking setters, and the new object is not attached until
        /// it is passed to AddToavmediaserver.
        /// </summary>
        public static avmediaserver Createavmediaserver(string deviceId, int flagEnabled, string sourceCh, string sourceIp, int sourcePort, string streamingIp, int streamingPort, long sysid, int streamingState, float scale, int scaledStreamingState)
        {
            avmediaserver avmediaserver = new avmediaserver();
            avmediaserver.DeviceId = deviceId;
            avmediaserver.FlagEnabled = flagEnabled;
            avmediaserver.SourceCh = sourceCh;
            avmediaserver.SourceIp = sourceIp;
            avmediaserver.SourcePort = sourcePort;
            avmediaserver.StreamingIp = streamingIp;
            avmediaserver.StreamingPort = streamingPort;
            avmediaserver.Sysid = sysid;
            avmediaserver.StreamingState = streamingState;
            avmediaserver.Scale = scale;
            avmediaserver.ScaledStreamingState = scaledStreamingState;
            return avmediaserver;
        }

        /// <summary>
        /// IsNullable=false matches SetValidValue(value, false) in the setter, which rejects a null
        /// string instead of storing it.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string DeviceId
        {
            get
            {
                return _DeviceId;
            }
            set
            {
                // ReportPropertyChanging must come before the write and ReportPropertyChanged
                // after it, so a tracked entity's original value is captured and the property is
                // marked modified for SaveChanges.
                this.ReportPropertyChanging("DeviceId");
                this._DeviceId = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("DeviceId");
            }
        }
        /// <summary>
        /// Writing this field directly skips both notifications, so a tracked entity would not
        /// record the change and SaveChanges would not persist it.
        /// </summary>
        private string _DeviceId;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public int FlagEnabled
        {
            get
            {
                return _FlagEnabled;
            }
            set
            {
                this.ReportPropertyChanging("FlagEnabled");
                // The int overload has no null check because the value type cannot be null; any
                // int, including 0 or negative, is accepted.
                this._FlagEnabled = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FlagEnabled");
            }
        }
        private int _FlagEnabled;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string SourceCh
        {
            get
            {
                return _SourceCh;
            }
            set
            {
                this.ReportPropertyChanging("SourceCh");
                this._SourceCh = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("SourceCh");
            }
        }
        private string _SourceCh;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string SourceIp
        {
            get
            {
                return _SourceIp;
            }
            set
            {
                this.ReportPropertyChanging("SourceIp");
                this._SourceIp = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("SourceIp");
            }
        }
        private string _SourceIp;

        /// <summary>
        /// Optional column: SetValidValue(value, true) lets null through, which the factory leaves
        /// in place.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string SourceMRL
        {
            get
            {
                return _SourceMRL;
            }
            set
            {
                this.ReportPropertyChanging("SourceMRL");
                this._SourceMRL = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SourceMRL");
            }
        }
        private string _SourceMRL;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public int SourcePort
        {
            get
            {
                return _SourcePort;
            }
            set
            {
                this.ReportPropertyChanging("SourcePort");
                this._SourcePort = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("SourcePort");
            }
        }
        private int _SourcePort;

        /// <summary>
        /// Nullable like SourceUserPw below; both stay null unless assigned after creation.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string SourceUserId
        {
            get
            {
                return _SourceUserId;
            }
            set
            {
                this.ReportPropertyChanging("SourceUserId");
                this._SourceUserId = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SourceUserId");
            }
        }
        private string _SourceUserId;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string SourceUserPw
        {
            get
            {
                return _SourceUserPw;
            }
            set
            {
                this.ReportPropertyChanging("SourceUserPw");
                this._SourceUserPw = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("SourceUserPw");
            }
        }
        private string _SourceUserPw;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string StreamingIp
        {
            get
            {
                return _StreamingIp;
            }
            set
            {
                this.ReportPropertyChanging("StreamingIp");
                this._StreamingIp = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("StreamingIp");
            }
        }
        private string _StreamingIp;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public int StreamingPort
        {
            get
            {
                return _StreamingPort;
            }
            set
            {
                this.ReportPropertyChanging("StreamingPort");
                this._StreamingPort = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StreamingPort");
            }
        }
        private int _StreamingPort;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string StreamingURL
        {
            get
            {
                return _StreamingURL;
            }
            set
            {
                this.ReportPropertyChanging("StreamingURL");
                this._StreamingURL = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("StreamingURL");
            }
        }
        private string _StreamingURL;

        /// <summary>
        /// Sysid is the entity key, so it identifies the row in the context; EF does not allow a
        /// key to change once the entity is tracked, so assign it before attaching.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long Sysid
        {
            get
            {
                return _Sysid;
            }
            set
            {
                this.ReportPropertyChanging("Sysid");
                this._Sysid = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Sysid");
            }
        }
        private long _Sysid;

        /// <summary>
        /// The only nullable numeric property here; HasValue is false when the column holds no
        /// value.
        /// </summary>
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public Nullable<int> UnicastPort
        {
            get
            {
                return _UnicastPort;
            }
            set
            {
                this.ReportPropertyChanging("UnicastPort");
                this._UnicastPort = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("UnicastPort");
            }
        }
        private Nullable<int> _UnicastPort;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public int StreamingState
        {
            get
            {
                return _StreamingState;
            }
            set
            {
                this.ReportPropertyChanging("StreamingState");
                this._StreamingState = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("StreamingState");
            }
        }
        private int _StreamingState;

        /// <summary>
        /// Stored as a single-precision float and required, so a value must be supplied even when
        /// scaled streaming is not used.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public float Scale
        {
            get
            {
                return _Scale;
            }
            set
            {
                this.ReportPropertyChanging("Scale");
                this._Scale = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Scale");
            }
        }
        private float _Scale;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string ScaledSourceCh
        {
            get
            {
                return _ScaledSourceCh;
            }
            set
            {
                this.ReportPropertyChanging("ScaledSourceCh");
                this._ScaledSourceCh = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ScaledSourceCh");
            }
        }
        private string _ScaledSourceCh;

        /// <summary>
        /// Required alongside StreamingState, while ScaledSourceCh and ScaledStreamingURL, which
        /// also carry the Scaled prefix, may be null.
        /// </summary>
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public int ScaledStreamingState
        {
            get
            {
                return _ScaledStreamingState;
            }
            set
            {
                this.ReportPropertyChanging("ScaledStreamingState");
                this._ScaledStreamingState = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScaledStreamingState");
            }
        }
        private int _ScaledStreamingState;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string ScaledStreamingURL
        {
            get
            {
                return _ScaledStreamingURL;
            }
            set
            {
                this.ReportPropertyChanging("ScaledStreamingURL");
                this._ScaledStreamingURL = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ScaledStreamingURL");
            }
        }
        private string _ScaledStreamingURL;
    }
}
