/*
 * Handles the live-view panel's layout, audio, playback, device removal and direct-camera actions,
 * plus image swaps for its buttons. Most actions read the current selection from strFocusCamera (a
 * device id) and strExPostion (an "ocxId_channel" key), act on the matching add-in in addIns, and
 * then clear that selection. htPlayDevice maps every "ocxId_channel" cell to the device shown
 * there, with "0" for an empty cell, and arrPlayPath and arrPlayArgs hold each add-in's cell count
 * and scale index as strings. Button handlers usually run the action first, then clear focus, then
 * call DoPrepareDeviceList to reload the list and the live screen. CompareCurrentLayout and
 * DoPlayCameraDirectMode run as wait-window workers and write their outcome to debug output or to
 * e.Result.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Cache;
using System.Net.NetworkInformation;
using System.Management;
using System.Windows.Forms;

using BriteTro.NVR_TUNNEL;
using BriteTro.Utility;


namespace BriteTro.MainControlPanel
{
	public partial class ScaledMainControlPanel : Form
	{
		#region DowithOCX

		/// <summary>
		/// Swaps the mouse handlers on every add-in: true detaches the layout-view handlers and
		/// attaches the live-view ones, and false does the reverse. Removing a handler that is not
		/// attached has no effect, but adding one that is already attached subscribes it twice.
		/// Callers must therefore alternate the flag, which btnSwitch_Click does by flipping its
		/// Tag.
		/// </summary>
		private void DoAddRemoveOCXLeftBtn(bool bRemove)
		{
			if(bRemove)
				for (int i = 0; i < addIns.Count; i++)
				{
					addIns[i].OnLButtonDown -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDownLayoutView);
					addIns[i].OnLButtonDown += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDownLiveView);
					
					addIns[i].OnLButtonDblClk -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDblClkLayoutView);
					addIns[i].OnLButtonDblClk += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDblClkLiveView);

					addIns[i].OnMouseHover -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnMouseHoverLayoutView);
					addIns[i].OnMouseHover += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnMouseHoverLiveView);
				}
			else
				for (int i = 0; i < addIns.Count; i++)
				{
					addIns[i].OnLButtonDown -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDownLiveView);
					addIns[i].OnLButtonDown += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDownLayoutView);

					addIns[i].OnLButtonDblClk += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDblClkLayoutView);
					addIns[i].OnLButtonDblClk -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnLButtonDblClkLiveView);

					addIns[i].OnMouseHover += new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnMouseHoverLayoutView);
					addIns[i].OnMouseHover -= new EventHandler<DORSAZA.HostAddInViews.MouseEventArgs>(OCX_OnMouseHoverLiveView);
				}
		}

		#endregion
		#region LeftBtns

		#region BasicFunFolder
		
		/// <summary>
		/// An empty strFocusCamera means nothing is selected. The method shows the prompt itself,
		/// so callers only need to test the result.
		/// </summary>
		private bool CheckifSelectCamera()
		{
			bool bRet=true;
			if (strFocusCamera == "")
			{
				bRet = false;
				MessageBox.Show("Please select camera to take action.");
			}
			return bRet;
		}

		/// <summary>
		/// Rows.Find looks up dtCurrentDevice by its primary key. A device id with no row, or any
		/// is_NVR value other than the text "1", gives false.
		/// </summary>
		private bool CheckifNVRChannel()
		{
			bool bIsNvr = false;

			DataRow drNvr = dtCurrentDevice.Rows.Find(strFocusCamera);
			if (drNvr != null)
			{
				if (drNvr["is_NVR"].ToString() == "1")
				{
					bIsNvr = true;
				}
			}

			return bIsNvr;
		}

		public bool CheckifCameraStorage()
		{
			bool bRet = false;

			return bRet;
		}
		#endregion

		#region AuidoFolder
		
		/// <summary>
		/// Toggles audio so that at most one channel plays sound, tracked by iPreAudioOnOCXId and
		/// iPreAudioOnChanmel, where -1 means none. For example, with audio on "0_2", selecting
		/// "0_2" again turns it off and resets both to -1. Selecting "1_3" instead turns "0_2" off
		/// first and then turns "1_3" on.
		/// </summary>
		private void SetAudioOn()
		{
			if (CheckifSelectCamera()) 
			{
				if (strExPostion != "")
				{
					// strExPostion has the form "ocxId_channel", so "1_3" means add-in 1, channel
					// 3. A part that is not numeric makes Convert.ToInt32 throw a FormatException.
					string[] arrExpl = strExPostion.Split('_');
					int iOCXId = Convert.ToInt32(arrExpl[0]);
					int iChanmel = Convert.ToInt32(arrExpl[1]);
					if (iPreAudioOnChanmel == iChanmel && iPreAudioOnOCXId == iOCXId)
					{
						addIns[iOCXId].AudioOff(iChanmel);
						iPreAudioOnChanmel = -1;
						iPreAudioOnOCXId = -1;
					}else
					{
						// Only an add-in id of 0 or more marks a channel whose audio is still on
						// and must be turned off before the new one.
						if (iPreAudioOnOCXId >= 0)
							addIns[iPreAudioOnOCXId].AudioOff(iPreAudioOnChanmel);
						addIns[iOCXId].AudioOn(iChanmel);
						addIns[iOCXId].SetFocusRectFlag(0);
						iPreAudioOnOCXId = iOCXId;
						iPreAudioOnChanmel = iChanmel;
					}
					
					// The selection is used up by the action, so the next action needs a new click
					// on the live area.
					strFocusCamera = "";
					strExPostion = "";
				}else
				{
					MessageBox.Show("Please click live area to change layout.");
				}
			}
		}

		#endregion

		#region PlaybackFromFolder
		#region OriPart
		/// <summary>
		/// A playback window that is still running is brought back by maximising it. A window that
		/// was never made, or has stopped running, is replaced with a new one through DoPlayback.
		/// </summary>
		private void PreparePlaybackGUI()
		{
			if (fmPbp == null)
			{
				DoPlayback();
			}else
			{
				if(fmPbp.bIsRun)
				{
					fmPbp.WindowState=FormWindowState.Maximized;
				}else
				{
					DoPlayback();
				}
			}
		}

		/// <summary>
		/// The playback window works only for cameras that pass the NVR or storage check. Any
		/// earlier temporary snapshot for the device is removed before a new one is taken.
		/// </summary>
		private void DoPlayback()
		{
			if (CheckifSelectCamera())
			{
				if(CheckifNVRChannel() || CheckifCameraStorage())
				{
					DoKillOCXTempSnapshotByDeviceId();
					DoOCXTempSnapshotByDeviceId();

					int iLocX;
					int iLocY;

					GetSmallDisplayLocation(out iLocX, out iLocY);

					// Assigning fmPbp here gives PreparePlaybackGUI the window it checks on the
					// next click. The position is set before Show and TopMost after it.
					fmPbp = new PlaybackPlayer(strFocusCamera);
					fmPbp.iLocX_ = iLocX;
					fmPbp.iLocY_ = iLocY;
					fmPbp.Show();
					fmPbp.TopMost = true;
				}else
					MessageBox.Show("IP Camera cannot support Playback.");
			}
		}
		#endregion
		#region NewPart2012-0303
		/// <summary>
		/// Opens the playback window modally, only for NVR channels, with the position and size of
		/// the small display area. ShowDialog blocks until the window closes, and BlockInput(false)
		/// runs afterwards whatever the dialog result.
		/// </summary>
		private void PreparePlayback30GUI()
		{
			if (CheckifSelectCamera())
			{
				if (CheckifNVRChannel())
				{
					int iLocX;
					int iLocY;
					int iWidth;
					int iHeight;

					GetSmallDisplayLocationSize(out iLocX,out iLocY,out iWidth,out iHeight);

					PlaybackPlayerThirty pbpTemp = new PlaybackPlayerThirty(strFocusCamera);
					pbpTemp.iLocX_ = iLocX;
					pbpTemp.iLocY_ = iLocY;
					pbpTemp.iWidth_ = iWidth;
					pbpTemp.iHeight_ = iHeight;

					if (pbpTemp.ShowDialog() == DialogResult.Cancel)
					{
					}

					BlockInput(false);
				}else
					MessageBox.Show("IP Camera cannot support Playback.");
			}
		}

		#endregion
		#endregion
		

		#region DisplayViewFolder

		/// <summary>
		/// Finds the first cell that shows the focused device and clears the focus rectangle on
		/// that cell's add-in. If the device is in several cells, only the first match's add-in is
		/// redrawn. Both selection strings are reset even when the device is not on screen.
		/// </summary>
		private void DoClearFocusCamera()
		{
			//將之前Focus的Channel重繪
			if (htPlayDevice.ContainsValue(strFocusCamera))
			{
				int iOCXId = -1;
				//先找出該Channel在哪一個OCX
				foreach (string key in htPlayDevice.Keys)
				{
					if (htPlayDevice[key].ToString() == strFocusCamera)
					{
						string[] arrExpl = key.Split('_');
						iOCXId = Convert.ToInt32(arrExpl[0]);

						break;
					}
				}

				//將該OCX上Focus的通道清除掉
				if (iOCXId >= 0)
					addIns[iOCXId].SetFocusRectFlag(0);
			}

			//將字串清空
			strExPostion = "";
			strFocusCamera = "";
		}

		/// <summary>
		/// Maps layout index n to scale n-1 and n² cells, so 1→1, 2→4, 3→9 and 4→16. Any other
		/// value keeps the defaults of scale 0 and one cell. The change applies only to the add-in
		/// that holds the selected cell.
		/// </summary>
		private void DoSetLayout(int iLayout)
		{
			int iScale=0;
			int iDisplayDevice=1;
			switch (iLayout)
			{
				case 1:
					iScale = 0;
					iDisplayDevice = 1;
					break;
				case 2:
					iScale = 1;
					iDisplayDevice = 4;
					break;
				case 3:
					iScale = 2;
					iDisplayDevice = 9;
					break;
				case 4:
					iScale = 3;
					iDisplayDevice = 16;
					break;
			}

			if (CheckifSelectCamera())
			{
				if (strExPostion != "")
				{
					//取得OCXID及Channel
					string[] arrExpl = strExPostion.Split('_');
					int iOCXId = Convert.ToInt32(arrExpl[0]);
					int iChanmel = Convert.ToInt32(arrExpl[1]);
					//取得該OCX之前Layout
					int iDevice = Convert.ToInt32(arrPlayPath[iOCXId]);

					arrPlayArgs[iOCXId] = iScale.ToString();
					arrPlayPath[iOCXId] = iDisplayDevice.ToString();
					//當原本尺寸不大於新尺寸時,需補齊htPlayDevice
					if (iDevice <= iDisplayDevice)
					{
						for (int j = 0; j < iDisplayDevice; j++)
						{
							string strKey = string.Format("{0}_{1}", iOCXId.ToString(), j.ToString());
							if (!htPlayDevice.ContainsKey(strKey))
							{
								htPlayDevice[strKey] = "0";
							}
						}
					}
					addIns[iOCXId].SetScaleView(iScale);
					addIns[iOCXId].SetFocusRectFlag(0);

					strFocusCamera = "";
					strExPostion = "";
				}else
				{
					// The message text comes from the htData resource table, unlike the fixed
					// English prompts elsewhere in this class.
					MessageBox.Show(htData["ChooseLiveChangeLayoutMsg"].ToString());
				}
			}
		}
		#endregion

		#endregion

		#region upFunction

		#region LayoutViewFolder

		/// <summary>
		/// The layout is applied first and saved next. Focus is then cleared, which resets the
		/// selection even when DoSetLayout stopped at its prompt. DoPrepareDeviceList runs last and
		/// redraws the live screen with the new layout.
		/// </summary>
		private void DoMainSetLayout(int iLiveLayout)
		{
			DoSetLayout(iLiveLayout);
			SaveCurrentLayoutToDB();

			DoClearFocusCamera();

			DoClearAllFocus();

			//Resetting the layout reloads the live screen as well.
			DoPrepareDeviceList();
		}

		/// <summary>
		/// The four layout buttons pass the layout index (1 to 4), not the cell count. For example,
		/// btn4Layout passes 2, which DoSetLayout turns into 4 cells.
		/// </summary>
		private void btn1Layout_Click(object sender, EventArgs e)
		{
			DoMainSetLayout(1);
		}

		private void btn4Layout_Click(object sender, EventArgs e)
		{
			DoMainSetLayout(2);
		}

		private void btn9Layout_Click(object sender, EventArgs e)
		{
			DoMainSetLayout(3);
		}

		private void btn16Layout_Click(object sender, EventArgs e)
		{
			DoMainSetLayout(4);
		}

		#endregion
		#region PlayBack

		/// <summary>
		/// PreparePlaybackGUI reads strFocusCamera, so DoClearFocusCamera must run after it or
		/// playback would always see no selection.
		/// </summary>
		private void btnPlayback_Click(object sender, EventArgs e)
		{
			DoClearAllFocus();
			PreparePlaybackGUI();
			DoClearFocusCamera();
			DoPrepareDeviceList();
		}
		#endregion
		#region LayoutViewImageChange
		/// <summary>
		/// Each layout button shows its "on" image while the pointer is over it and its "off" image
		/// when the pointer leaves.
		/// </summary>
		private void btn1Layout_MouseEnter(object sender, EventArgs e)
		{
			btn1Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled1channelon;
		}

		private void btn1Layout_MouseLeave(object sender, EventArgs e)
		{
			btn1Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled1channeloff;
		}

		private void btn4Layout_MouseEnter(object sender, EventArgs e)
		{
			btn4Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled4channelon;
		}

		private void btn4Layout_MouseLeave(object sender, EventArgs e)
		{
			btn4Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled4channeloff;
		}

		private void btn9Layout_MouseEnter(object sender, EventArgs e)
		{
			btn9Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled9channelon;
		}

		private void btn9Layout_MouseLeave(object sender, EventArgs e)
		{
			btn9Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled9channeloff;
		}

		private void btn16Layout_MouseEnter(object sender, EventArgs e)
		{
			btn16Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled16channelon;
		}

		private void btn16Layout_MouseLeave(object sender, EventArgs e)
		{
			btn16Layout.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaled16channeloff;
		}
		#endregion
		#region SystemConfig

		/// <summary>
		/// A Yes result from the configuration dialog closes this main form. Any other result only
		/// reloads the device list.
		/// </summary>
		private void btnSystemConfig_Click(object sender, EventArgs e)
		{
			SystemConfig scf = new SystemConfig(strRootPath_, bIsValidated_);
			if (scf.ShowDialog() == DialogResult.Yes)
			{
				this.Close();
			}
			else
				DoPrepareDeviceList();
		}
		#endregion
		#endregion

		#region PatrolViewFolder
		#region PatrolBtnChange

		/// <summary>
		/// Each PTZ, zoom, focus and tracking button below switches between its normal and disabled
		/// image whenever its Enabled value changes.
		/// </summary>
		private void btnTop_EnabledChanged(object sender, EventArgs e)
		{
			if (btnTop.Enabled)
				btnTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzup;
			else
				btnTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzup_disabled;
		}

		private void btnRightTop_EnabledChanged(object sender, EventArgs e)
		{
			if (btnRightTop.Enabled)
				btnRightTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzupright;
			else
				btnRightTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzupright_disabled;
		}

		private void btnRight_EnabledChanged(object sender, EventArgs e)
		{
			if (btnRight.Enabled)
				btnRight.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzright;
			else
				btnRight.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzright_disabled;
		}

		private void btnRightBottom_EnabledChanged(object sender, EventArgs e)
		{
			if (btnRightBottom.Enabled)
				btnRightBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdownright;
			else
				btnRightBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdownright_disabled;
		}

		private void btnBottom_EnabledChanged(object sender, EventArgs e)
		{
			if (btnBottom.Enabled)
				btnBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdown;
			else
				btnBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdown_disabled;
		}

		private void btnLeftBottom_EnabledChanged(object sender, EventArgs e)
		{
			if (btnLeftBottom.Enabled)
				btnLeftBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdownleft;
			else
				btnLeftBottom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzdownleft_disabled;
		}

		private void btnLeft_EnabledChanged(object sender, EventArgs e)
		{
			if (btnLeft.Enabled)
				btnLeft.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzleft;
			else
				btnLeft.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzleft_disabled;
		}

		private void btnLeftTop_EnabledChanged(object sender, EventArgs e)
		{
			if (btnLeftTop.Enabled)
				btnLeftTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzupleft;
			else
				btnLeftTop.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledptzupleft_disabled;
		}

		private void btnZoomIn_EnabledChanged(object sender, EventArgs e)
		{
			if (btnZoomIn.Enabled)
				btnZoomIn.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomin_normal;
			else
				btnZoomIn.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomin_disabled;
		}

		private void btnZoomOut_EnabledChanged(object sender, EventArgs e)
		{
			if (btnZoomOut.Enabled)
				btnZoomOut.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomout_normal;
			else
				btnZoomOut.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomout_disabled;
		}

		private void btnZoomInMax_EnabledChanged(object sender, EventArgs e)
		{
			if (btnZoomInMax.Enabled)
				btnZoomInMax.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoominmax_normal;
			else
				btnZoomInMax.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoominmax_disabled;
		}

		private void btnZoomOutMax_EnabledChanged(object sender, EventArgs e)
		{
			if (btnZoomOutMax.Enabled)
				btnZoomOutMax.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomoutmax_normal;
			else
				btnZoomOutMax.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledzoomoutmax_disabled;
		}

		private void btnFocusIn_EnabledChanged(object sender, EventArgs e)
		{
			if (btnFocusIn.Enabled)
				btnFocusIn.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledfocusin_normal;
			else
				btnFocusIn.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledfocusin_disabled;
		}

		private void btnFocusOut_EnabledChanged(object sender, EventArgs e)
		{
			if (btnFocusOut.Enabled)
				btnFocusOut.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledfocusout_normal;
			else
				btnFocusOut.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledfocusout_disabled;
		}

		private void btnAutoPan_EnabledChanged(object sender, EventArgs e)
		{
			if (btnAutoPan.Enabled)
				btnAutoPan.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledautopan_normal;
			else
				btnAutoPan.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledautopan_disabled;
		}

		private void btnAutoTracking_EnabledChanged(object sender, EventArgs e)
		{
			if (btnAutoTracking.Enabled)
				btnAutoTracking.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledautotracking_normal;
			else
				btnAutoTracking.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledautotracking_disabled;
		}

		private void btnSmartZoom_EnabledChanged(object sender, EventArgs e)
		{
			if (btnSmartZoom.Enabled)
				btnSmartZoom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledsmartzoom_normal;
			else
				btnSmartZoom.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledsmartzoom_disabled;
		}

		private void btnSmartZoomTen_EnabledChanged(object sender, EventArgs e)
		{
			if (btnSmartZoomTen.Enabled)
				btnSmartZoomTen.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledsmartzoom10_normal;
			else
				btnSmartZoomTen.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledsmartzoom10_disabled;
		}
		#endregion
		#endregion

		#region RemoveDevice

		/// <summary>
		/// Closes the live stream of the first cell that shows the focused device, marks that cell
		/// empty with "0" and writes the same to the mapping. The break right after the table write
		/// ends the enumeration over the keys that were just changed, so a device shown in several
		/// cells is removed from only one of them.
		/// </summary>
		private void DoRemoveDevice()
		{
			foreach (string key in htPlayDevice.Keys)
			{
				if (strFocusCamera == htPlayDevice[key].ToString())
				{
					//關閉影像
					string[] arrExpl = key.Split('_');
					int iOCXId = Convert.ToInt32(arrExpl[0]);
					int iChanmel = Convert.ToInt32(arrExpl[1]);
					addIns[iOCXId].LiveClose(iChanmel);
					htPlayDevice[key]="0";
					//更新video_mapping
					DoUpdateMappingFromPosition(iOCXId, iChanmel, "0");
					break;
				}
			}
		}

		/// <summary>
		/// DoRemoveDevice needs strFocusCamera, so the focus is cleared only after the removal.
		/// </summary>
		private void btnRemoveDevice_Click(object sender, EventArgs e)
		{
			DoRemoveDevice();
			
			DoClearAllFocus();
			DoClearFocusCamera();

			DoPrepareDeviceList();
		}

		#endregion

		#region CompareLayout

		/// <summary>
		/// Returns the NVR's camera mapping in rowid order. CompareCurrentLayout reads these rows
		/// one by one across all add-ins and cells, so the rowid order must follow cell order:
		/// add-in 0's cells first, then add-in 1's, and so on.
		/// </summary>
		private DataTable GetCurrentAssignedDevice()
		{
			string strSql = string.Format("SELECT * FROM nvr_camera_mapping WHERE nvr_id='{0}' ORDER BY rowid ASC",
				iNvrId);
			return da.GetInfoData(strSql).Tables[0];
		}

		//Rearrange The Layout
		private void CompareCurrentLayout(object sender, Jacksonsoft.WaitWindowEventArgs e)
		{
			try 
			{
				// This copies the array reference, not its contents. The old-versus-new
				// comparisons below find a difference only if GetNVRInfo assigns a new array to
				// arrPlayPath instead of writing into the existing one.
				string[] tmArrPlayPath=arrPlayPath;
				
				GetNVRInfo();

				//Find all the assigned device accrodding to current layout.
				DataTable dtDeviceId = GetCurrentAssignedDevice();

				//Close all the position that is gonna not showup in live view screen
				for (int i = 0; i < addIns.Count; i++)
				{
					// First pass: cells at or beyond the new count, but within the old count, are
					// closed if they still show a device. For example, going from 9 to 4 cells
					// closes any active cells 4 to 8.
					for(int j=0;j<System.Convert.ToInt32(tmArrPlayPath[i]);j++)
					{//If new ShowDevice smaller than old ShowDevice, We close og screen
						if(j>=System.Convert.ToInt32(arrPlayPath[i]))
						{
							string tmStrKey = string.Format("{0}_{1}", i.ToString(), (j).ToString());
							if(htPlayDevice[tmStrKey].ToString()!="0")
							{
								DoCloseTargetStreaming(i, j, true);
							}
						}
					}
				}

				//set the Scale View and replay the playing of defining position.
				int iIdex = 0;
				// Second pass: the scale is reset only where the cell-count string changed. iIdex
				// keeps running across add-ins, so with 4 cells on add-in 0, add-in 1 starts at
				// mapping row 4.
				for (int i = 0; i < addIns.Count; i++)
				{
					if(arrPlayPath[i] != tmArrPlayPath[i])
						addIns[i].SetScaleView(Convert.ToInt32(arrPlayArgs[i]));
					for (int j = 0; j < Convert.ToInt32(arrPlayPath[i]); j++)
					{
						string tmStrKey = string.Format("{0}_{1}", i.ToString(), j.ToString());

						//Little Bug Here: When live ocx is resize, somehow will force refresh live feature
						//						Use this valify to stop refresh it
						bool tmbToRefresh=false;

						// A cell is restarted only when it has no entry or its device differs from
						// the mapped one, so unchanged streams keep playing.
						if (htPlayDevice.ContainsKey(tmStrKey))
						{
							if (htPlayDevice[tmStrKey].ToString() != dtDeviceId.Rows[iIdex]["device_id"].ToString())
							{
								tmbToRefresh=true;
							}
						}
						else
						{
							tmbToRefresh=true;
						}

						if(tmbToRefresh)
						{
							DataRow dr = dtCurrentDevice.Rows.Find(dtDeviceId.Rows[iIdex]["device_id"].ToString());
							DoPlayTargetStreaming(dr, i, j, Convert.ToInt32(arrPlayPath[i]), false);
						}
						iIdex++;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception, for example fewer mapping rows than cells, ends both passes at
				// that point and is only written to debug output, leaving the remaining cells as
				// they were.
				Debug.WriteLine(ex.Message);
				Debug.WriteLine(ex.Source);
				Debug.WriteLine(ex.StackTrace);
			}
		}
		#endregion

		/// <summary>
		/// The form and its panels all accept every drag effect when something is dragged over
		/// them.
		/// </summary>
		private void ListMainControlPanel_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		private void tlpLivePanel_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		private void lvDeviceList_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		private void tlpRight_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		private void plRightTop_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		#region SwitchPart
		/// <summary>
		/// Tag holds the mode as a boolean; Convert.ToBoolean turns a null Tag into false. Each
		/// click flips Tag and swaps the add-in handlers the opposite way, which keeps
		/// DoAddRemoveOCXLeftBtn alternating, and then clears the selection.
		/// </summary>
		private void btnSwitch_Click(object sender, EventArgs e)
		{
			if (Convert.ToBoolean(btnSwitch.Tag))//true Play Mode
			{
				btnSwitch.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.switchlocked_pressed;
				btnSwitch.Tag = false;
				DoAddRemoveOCXLeftBtn(true);
			}
			else
			{
				btnSwitch.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.switchunlocked_pressed;
				btnSwitch.Tag = true;
				DoAddRemoveOCXLeftBtn(false);
			}
			DoClearFocusCamera();
			DoClearAllFocus();
		}

		/// <summary>
		/// The hover image and tooltip title follow the current Tag, and the title text comes from
		/// htData.
		/// </summary>
		private void btnSwitch_MouseEnter(object sender, EventArgs e)
		{
			if (Convert.ToBoolean(btnSwitch.Tag))//true Play Mode
			{
				btnSwitch.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.switchlocked_hover;
				ttBtnShow.ToolTipTitle = htData["SwitchOff"].ToString();
			}
			else
			{
				btnSwitch.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.switchunlocked_hover;
				ttBtnShow.ToolTipTitle = htData["SwitchOn"].ToString();
			}
				
		}

		/// <summary>
		/// Leaving the button clears the tooltip title set on hover.
		/// </summary>
		private void btnSwitch_MouseLeave(object sender, EventArgs e)
		{
			if (Convert.ToBoolean(btnSwitch.Tag))
				btnSwitch.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.unlocked_hover;
			else
				btnSwitch.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.locked_hover;

			ttBtnShow.ToolTipTitle = "";
		}
		#endregion

		#region BottomControl

		private void btnMinimize_Click(object sender, EventArgs e)
		{
			this.WindowState = FormWindowState.Minimized;
		}

		private void btnMinimize_MouseEnter(object sender, EventArgs e)
		{
			btnMinimize.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledminimize_hover;
		}

		private void btnMinimize_MouseLeave(object sender, EventArgs e)
		{
			btnMinimize.BackgroundImage = global::BriteTro.MainControlPanel.Properties.Resources.scaledminimize_normal;
		}
		#endregion

		/// <summary>
		/// Reads the camera's own address, port, user and password from the NVR, using the NVR's
		/// address and credentials from the device row. The channel number is the text after the
		/// first "ch" in SourceCh, so "ch12" gives "12". If SourceCh has no "ch", IndexOf returns
		/// -1 and everything after the first character is taken.
		/// </summary>
		private void GetCameraInfoFormNVR(DataRow drDeviceInfo,
			out string strDeviceIp, out string strDevicePort, out string strDeviceUserId, out string strDeviceUserPw)
		{
			//Get the camera settings from the NVR's Config.cgi
			string strSourceCh = drDeviceInfo["SourceCh"].ToString();
			String strChannel = strSourceCh.Substring(strSourceCh.IndexOf("ch") + 2, strSourceCh.Length - (strSourceCh.IndexOf("ch") + 2));


			string strMethod = "get";
			string strCgiName = "cgi-bin/user/Config.cgi";

			// Each setting is fetched with its own GET request to Config.cgi. The reply lines have
			// the form "key=value", and removing "category=" from the request gives the key to
			// match in the reply.
			string strRequestCategoryAddress = string.Format("category=NVR.Camera.CH{0}.{1}",
				strChannel, "Address");
			string strRequestCategoryPort = string.Format("category=NVR.Camera.CH{0}.{1}",
				strChannel, "Port");
			string strRequestCategoryAccountId = string.Format("category=NVR.Camera.CH{0}.{1}",
				strChannel, "Username");
			string strRequestCategoryAccountPw = string.Format("category=NVR.Camera.CH{0}.{1}",
				strChannel, "Password");


			string strSelectCategoryAddress = strRequestCategoryAddress.Replace("category=", "");
			string strCategoryAddressValue = GetResultFromConfigCGI(drDeviceInfo["SourceIp"].ToString(), drDeviceInfo["SourcePort"].ToString(), drDeviceInfo["SourceUserId"].ToString(), drDeviceInfo["SourceUserPw"].ToString(),
				strCgiName, strMethod, strRequestCategoryAddress);
			strDeviceIp = GetTargetCategoryFromArray(strSelectCategoryAddress, strCategoryAddressValue.Split('\n'));

			string strSelectCategoryPort = strRequestCategoryPort.Replace("category=", "");
			string strCategoryPortValue = GetResultFromConfigCGI(drDeviceInfo["SourceIp"].ToString(), drDeviceInfo["SourcePort"].ToString(), drDeviceInfo["SourceUserId"].ToString(), drDeviceInfo["SourceUserPw"].ToString(),
				strCgiName, strMethod, strRequestCategoryPort);
			strDevicePort = GetTargetCategoryFromArray(strSelectCategoryPort, strCategoryPortValue.Split('\n'));

			string strSelectCategoryUserId = strRequestCategoryAccountId.Replace("category=", "");
			string strCategoryUserIdValue = GetResultFromConfigCGI(drDeviceInfo["SourceIp"].ToString(), drDeviceInfo["SourcePort"].ToString(), drDeviceInfo["SourceUserId"].ToString(), drDeviceInfo["SourceUserPw"].ToString(),
				strCgiName, strMethod, strRequestCategoryAccountId);
			strDeviceUserId = GetTargetCategoryFromArray(strSelectCategoryUserId, strCategoryUserIdValue.Split('\n'));

			string strSelectCategoryUserPw = strRequestCategoryAccountPw.Replace("category=", "");
			string strCategoryUserPwValue = GetResultFromConfigCGI(drDeviceInfo["SourceIp"].ToString(), drDeviceInfo["SourcePort"].ToString(), drDeviceInfo["SourceUserId"].ToString(), drDeviceInfo["SourceUserPw"].ToString(),
				strCgiName, strMethod, strRequestCategoryAccountPw);
			strDeviceUserPw = GetTargetCategoryFromArray(strSelectCategoryUserPw, strCategoryUserPwValue.Split('\n'));
		}

		/// <summary>
		/// Scans every line and keeps the value of the last line whose text before the first '='
		/// equals the key, or returns "" when no line matches. Only the text between the first and
		/// second '=' is returned, so "A=b=c" gives "b".
		/// </summary>
		private string GetTargetCategoryFromArray(string strTargetCategory, string[] arrResult)
		{
			string strRet = "";
			for (int i = 0; i < arrResult.Length; i++)
			{
				if (arrResult[i].Split('=').Length > 0)
				{
					if (arrResult[i].Split('=')[0] == strTargetCategory)
					{
						strRet = arrResult[i].Split('=')[1];
						
					}
				}
			}
			return strRet;
		}

		/// <summary>
		/// Identifies the camera model by reading the Product-ID-Minor line from the camera's
		/// Login.cgi reply. That name is looked up in privilege_device_group, with single quotes
		/// doubled for the SQL literal, and the result is the device_group_id. When no group
		/// matches or any step throws, the result is "9", which DoPlayCameraDirectMode treats as a
		/// failure. An empty port defaults to "80".
		/// </summary>
		private string GetCameraType(string strIP, string strPort, string strUserId, string strUserPw)
		{
			string strRet="";
			string strProductIdMinor = "";
			string strDeviceModelId="9";
			string strMethod = "";
			string strConfigCgi = "cgi-bin/guest/Login.cgi";
			string strRequestId = "";

			try 
			{
				if (string.IsNullOrEmpty(strPort))
					strPort="80";

				String[] arrResult = GetResultFromConfigCGI(strIP, strPort, strUserId, strUserPw,
					strConfigCgi, strMethod, strRequestId).Split('\n');
				for (int i = 0; i < arrResult.Length; i++)
				{
					//for old firmware
					if (arrResult[i].Split('=')[0] == "Product-ID-Minor")
					{
						strProductIdMinor = arrResult[i].Split('=')[1];
					}
				}

				string strSelectString = string.Format("SELECT * FROM privilege_device_group WHERE device_group_name='{0}'",
					strProductIdMinor.Replace("'", "''"));
				DataTable dt = da.GetInfoData(strSelectString).Tables[0];
				if (dt.Rows.Count > 0)
				{
					DataRow drDeviceGrouid = da.GetInfoData(strSelectString).Tables[0].Rows[0];
					strDeviceModelId = drDeviceGrouid["device_group_id"].ToString();
				}


				strRet = strDeviceModelId;
			}	
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message);
				Debug.WriteLine(ex.Source);
				Debug.WriteLine(ex.StackTrace);
				strRet = "9";
			}
			

			return strRet;
		}

		/// <summary>
		/// Wait-window worker that switches the focused NVR channel to play straight from its
		/// camera. It reads the camera's settings from the NVR and checks its model, then saves a
		/// direct-camera record named "&lt;device_name&gt; (D)", reloads the direct-camera data and
		/// replays the first cell showing the device. e.Result is ProcessFail for model "9" or any
		/// exception, for example when the device has no row and drFocusDevice is null. If the
		/// device is in no cell, e.Result stays Succeed without anything being replayed.
		/// </summary>
		private void DoPlayCameraDirectMode(object sender, Jacksonsoft.WaitWindowEventArgs e)
		{
			DataRow drFocusDevice = dtCurrentDevice.Rows.Find(strFocusCamera);

			string strCameraConfigAddress="";
			string strCameraConfigPort="";
			string strCameraConfigAccountId="";
			string strCameraConfigAccountPw="";
			eOpenLiveResult eRetValue=eOpenLiveResult.Succeed;
			String strDeviceModelId = "";

			try
			{
				GetCameraInfoFormNVR(drFocusDevice,
					out strCameraConfigAddress, out strCameraConfigPort, out strCameraConfigAccountId, out strCameraConfigAccountPw);

				strDeviceModelId = GetCameraType(strCameraConfigAddress, strCameraConfigPort, strCameraConfigAccountId, strCameraConfigAccountPw);

				if (strDeviceModelId != "9")
				{
					if (eRetValue == eOpenLiveResult.Succeed)
						UpdateDirectCameraDB(strFocusCamera, strCameraConfigAddress, strCameraConfigPort, strCameraConfigAccountId,
							strCameraConfigAccountPw, string.Format("{0} (D)", drFocusDevice["device_name"].ToString()),
							strDeviceModelId, "Mpeg4");

					GetDirectCameraInfo();

					foreach (string key in htPlayDevice.Keys)
					{
						if (htPlayDevice[key].ToString() == strFocusCamera)
						{
							string[] arrExpl = key.Split('_');
							int iOCXId = Convert.ToInt32(arrExpl[0]);
							int iChanmel = Convert.ToInt32(arrExpl[1]);
							DataRow dr = dtCurrentDevice.Rows.Find(strFocusCamera);

							// The device id is added to lstCameraDirect before its stream is
							// restarted on the same add-in and channel, using that add-in's cell
							// count.
							lstCameraDirect.Add(strFocusCamera);

							eRetValue = DoPlayTargetStreaming(dr, iOCXId, iChanmel, Convert.ToInt32(arrPlayPath[iOCXId]), false);
							break;
						}
					}

					e.Result = eRetValue;
					
				}
				else
				{
					e.Result = eOpenLiveResult.ProcessFail;
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message);
				Debug.WriteLine(ex.Source);
				Debug.WriteLine(ex.StackTrace);
				eRetValue = eOpenLiveResult.ProcessFail;
				e.Result = eRetValue;
			}
		}

	}
}
