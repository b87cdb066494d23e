/*
 * Keeps the bindable list of scan results with a select-all flag. Each added ScanResultData is
 * subscribed through OnSelected. A private count of selected items decides when SelectAll turns on
 * or off, the same way CamerData does for camera groups. Removing an item unsubscribes it, lowers
 * the count if the item was selected, and clears SelectAll. DefaultName is a separate notifying
 * value that starts as a placeholder name.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Resources;

namespace SetupWizard
{
    public class ScanResult : INotifyPropertyChanged
    {
        
        public ScanResult()
        {
            this.m_SelectCount = 0;
            this.m_SelectAll = false;
            this.ScanList = new ObservableCollection<ScanResultData>();
            this.ScanList.CollectionChanged += new NotifyCollectionChangedEventHandler(ScanList_CollectionChanged);
            this.m_DefaultName = "Unnamed Device";
        }  
        
        /// <summary>
        /// 控制SelectCount（由于每一个ScanList的Item都绑定了CheckBox的IsChecked事件）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScanList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Remove and Add are handled, and each uses only its first item. After Clear,
            // which is a Reset, the private count keeps its old value.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove://集合里面删除对象的时候触发该事件
                    ScanResultData oo = (ScanResultData)e.OldItems[0];
                    oo.OnSelected -= new ScanResultData.SeletcedDelegate(oo_OnSelected);
                    if (oo.Selected && this.m_SelectCount > 0)
                    {
                        this.m_SelectCount--;//保证1：1的关系
                    }
                    // ScanList.Count is already lower here. Example: with 3 items all selected,
                    // removing one leaves the count and the size both at 2, so clearing SelectAll
                    // also deselects the 2 remaining items.
                    if (SelectAll==true)
                    {
                        SelectAll = false;
                    }
                    break;

                case NotifyCollectionChangedAction.Add:
                    //用于计算ScanList集合中对象被选中的次数
                    ScanResultData oo1 = (ScanResultData)e.NewItems[0];
                    oo1.OnSelected += new ScanResultData.SeletcedDelegate(oo_OnSelected);
                    break;
            }
        }

        /// <summary>
        /// The count is lowered before SelectAll is cleared, so the setter does not see every item
        /// as selected and leaves the others ticked.
        /// </summary>
        private void oo_OnSelected(bool isselected)
        {
            if (isselected)
            {
                m_SelectCount++;
                if (m_SelectCount == this.ScanList.Count && SelectAll == false)//当此时所有Item都已是被选中状态且SelectAll还没有被置为True再将SelectAll置为True
                {
                    SelectAll = true;//当m_SelectCount 等于集合总数时，全选-->True
                }
            }
            else
            {//只要有一个Item被“不选中”了，全选-->False
                if (m_SelectCount > 0)
                {
                    m_SelectCount--;
                }
                if (SelectAll == true)
                {
                    SelectAll = false;
                }
            }
        }
        #region 公共属性

        /// <summary>
        /// 存储搜索结果的集合
        /// </summary>
        public ObservableCollection<ScanResultData> ScanList { get; set; }

        private bool m_SelectAll;
        public bool SelectAll
        {
            get { return this.m_SelectAll; }
            set
            {
                // The flag is stored before the loops, so the per-item callbacks see it already
                // set and do not assign it again. True selects any unselected items; false
                // deselects all items only when every one is selected.
                this.m_SelectAll = value;
                if (m_SelectAll == true)
                {//m_SelectCount != 被搜索到的设备个数
                    if (m_SelectCount != this.ScanList.Count)
                    {//将ScanList集合里面的Item全部勾选
                        for (int i = 0; i < ScanList.Count; i++)
                        {
                            ScanList[i].Selected = true;
                        }
                    }
                }
                else
                {
                    if (m_SelectCount == this.ScanList.Count)
                    {
                        for (int i = 0; i < ScanList.Count; i++)
                        {
                            ScanList[i].Selected = false;
                        }     
                    }
                }
                this.Update("SelectAll");
            }
        }
        #endregion

        #region 私有字段
        private string m_DefaultName;
        public string DefaultName
        {
            get { return this.m_DefaultName; }
            set 
            {
                this.m_DefaultName = value;
                this.Update("DefaultName");
            }
        }
        /// <summary>
        /// Changed only through this field, so it raises no notifications and is not visible to
        /// bindings.
        /// </summary>
        private int m_SelectCount;//CheckBoX被选中的次数
        #endregion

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
    }//End class 
}
