/*
 * Tracks the layout modes: a list of LayoutContent grids, the one currently active, and
 * LayoutCount, the number of cameras placed. BackupContentList takes a deep snapshot into
 * TemplateLayoutContentList. DeleteDeivce clears the blocks that hold removed devices and lowers
 * LayoutCount for each one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace SetupWizard
{    
    /// <summary>
    /// 配置Layout数据
    /// </summary>
    public class LayOut : INotifyPropertyChanged
    {

        private LayoutContent m_Layoutcontent;

        private int m_LayoutCount;

        public LayOut()
        {
            LayoutContentList = new List<LayoutContent>();
            // Only LayoutContentList is created here. BlcokNumList and TemplateLayoutContentList
            // stay null until they are assigned, or until BackupContentList runs.
            m_LayoutCount = 0;
        }
        /// <summary>
        /// 当前激活的模式
        /// </summary>
        public LayoutContent Layoutcontent
        {
            get { return this.m_Layoutcontent; }
            set 
            {
                this.m_Layoutcontent = value;
                this.Update("Layoutcontent");
            }
        }

        /// <summary>
        /// 被放置的Camera个数
        /// </summary>
        public int LayoutCount
        { 
            get { return this.m_LayoutCount; }
            set
            {
                this.m_LayoutCount = value;
                this.Update("LayoutCount");
            }
        }

        /// <summary>
        /// 状态列表
        /// </summary>
        public List<LayoutContent> LayoutContentList { get; set; }

        /// <summary>
        /// 网页格子数据
        /// </summary>
        public List<int> BlcokNumList { get; set; }

        /// <summary>
        /// 备份
        /// </summary>
        public List<LayoutContent> TemplateLayoutContentList { get; set; }

        /// <summary>
        /// 备份用于比较
        /// </summary>
        public void BackupContentList()
        {
            try
            {
                // Builds a new list each time, so an earlier snapshot is replaced, not added to.
                // Each mode is copied through the LayoutContent copy constructor, which copies its
                // blocks and cameras as well.
                TemplateLayoutContentList = new List<LayoutContent>();

                foreach (LayoutContent layout in LayoutContentList)
                {
                    TemplateLayoutContentList.Add(new LayoutContent(layout));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// 删除一个设备时检查是否存在于布局当中
        /// </summary>
        /// <param name="list"></param>
        public void DeleteDeivce(List<CameraGroup> list)
        {
            // For each group, first the parent and then each child is matched against every block
            // of every mode. Example: a parent placed in two modes lowers LayoutCount by 2.
            foreach (CameraGroup cameragroup in list)
            {
                foreach (LayoutContent layout in LayoutContentList)//5種格子
                {
                    foreach (BlockData blockdata in layout.List)//N*N的格子
                    {
                        // Matching compares Deviceid strings only, so any placed camera with an
                        // equal Deviceid is cleared, whichever object it is. The count never drops
                        // below zero.
                        if ((blockdata.Cameradata != null) && ( blockdata.Cameradata.CameraDB.Deviceid == cameragroup.CameraDB.Deviceid))
                        {
                            blockdata.Cameradata = null;
                            if (this.LayoutCount > 0)
                            {
                                this.LayoutCount--;
                            }
                        }
                    }                    
                }
                // Children are matched the same way, because a child channel can be placed on its
                // own. The snapshot in TemplateLayoutContentList is left as it was.
                foreach (CameraData cameradata in cameragroup.List)
                {
                    foreach (LayoutContent layout in LayoutContentList)//5種格子
                    {
                        foreach (BlockData blockdata in layout.List)//N*N的格子
                        {
                            if ((blockdata.Cameradata != null) && (blockdata.Cameradata.CameraDB.Deviceid == cameradata.CameraDB.Deviceid))
                            {
                                blockdata.Cameradata = null;
                                if (this.LayoutCount > 0)
                                {
                                    this.LayoutCount--;
                                }
                            }
                        }
                    }
                }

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
