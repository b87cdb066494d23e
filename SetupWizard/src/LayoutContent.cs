/*
 * Holds one layout grid as a list of BlockData cells. Each cell may carry a CameraData and has a
 * drag-over flag for binding. Both copy constructors copy deeply, so a snapshot made from them
 * shares no cell or camera objects with the original.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SetupWizard
{    
	/// <summary>
	/// 单个Layout数据组
	/// </summary>
	public class LayoutContent
	{
        /// <summary>
        /// Creates a new BlockData for each cell of the source, keeping their order.
        /// </summary>
        public LayoutContent(LayoutContent oo)
        {
            this.List = new ObservableCollection<BlockData>();
            foreach (BlockData bd in oo.List)
            {
                this.List.Add(new BlockData(bd));
            }
        }
		public LayoutContent()
		{
            this.List = new ObservableCollection<BlockData>();
		}

        /// <summary>
        /// 存储数据集合
        /// </summary>
        public ObservableCollection<BlockData> List { get; set; }

	}

    /// <summary>
    /// 单个Block的数据
    /// </summary>
    public class BlockData : INotifyPropertyChanged
    {
        //Camera数据
        public CameraData m_Cameradata;

        /// <summary>
        /// 用于临时保存，判断选中摄像机是否发生变化（在临时对象里面）
        /// </summary>
        public bool BackupIsLayout { get; set; }

        //鼠标是否为DragOver状态
        private bool m_IsDragOver;

        /// <summary>
        /// Only the camera is copied, through the CameraData copy constructor. IsDragOver and
        /// BackupIsLayout start false.
        /// </summary>
        public BlockData(BlockData oo)
        {
            if (oo.Cameradata != null)
            {
                this.Cameradata = new CameraData(oo.Cameradata);
            }
            else
            {
                this.Cameradata = null;
            }
        }
        public BlockData()
        {
            this.m_IsDragOver = false;
            this.m_Cameradata = null;
        }

        /// <summary>
        /// 镜头数据
        /// </summary>
        public CameraData Cameradata
        {
            get { return this.m_Cameradata; }
            // Only this setter notifies listeners. Assigning m_Cameradata directly, as the default
            // constructor does, raises nothing.
            set
            {
                this.m_Cameradata = value;
                this.Update("Cameradata");
            }
        }
        
        /// <summary>
        /// 鼠标是否为DragOver状态
        /// </summary>
        public bool IsDragOver
        {
            get { return this.m_IsDragOver; }
            set
            {
                this.m_IsDragOver = value;
                this.Update("IsDragOver");
            }
        }



        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 数据更新事件
        /// </summary>
        /// <param name="name"></param>
        private void Update(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
