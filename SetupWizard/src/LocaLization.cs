namespace SetupWizard
{
    /// <summary>
    /// Captions of the per-row buttons of the device list.
    /// </summary>
    public class LocaLization
    {
        public LocaLization()
        {
            this.DeviceConfig_CameraList_GridView_Button_CmaeraOperate = "Configure";
            this.DeviceConfig_CameraList_GridView_Button_GetModelName = "Get Model";
        }

        public string DeviceConfig_CameraList_GridView_Button_CmaeraOperate { get; set; }
        public string DeviceConfig_CameraList_GridView_Button_GetModelName { get; set; }
    }
}
