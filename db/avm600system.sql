-- Schema of database avm600system: every table and column the suite's SQL reads or writes, in the
-- plainest form that SQL runs on (MariaDB 10.11, lower_case_table_names=1), plus the rows the code
-- expects to find. Loaded by run-tests.sh into an empty avm600system.
-- MyISAM where the code runs REPAIR/OPTIMIZE/CHECK TABLE (005, 008). Flags that 023 reads with
-- GetString as "True" are TINYINT(1); MySQL_DataAccess reads them as numbers, as 016 compares them.
-- Columns read with MySqlDataReader.GetString are NOT NULL (GetString throws on NULL).

-- Streams of each camera/channel: 003 (EF entity avmediaserver), 005, 008, 013, 016, 022, 023.
CREATE TABLE avmediaserver (
  SysId BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  DeviceId VARCHAR(50) NOT NULL,
  FlagEnabled INT NOT NULL DEFAULT 0,
  SourceIp VARCHAR(64) NOT NULL DEFAULT '', SourcePort INT NOT NULL DEFAULT 0,
  SourceCh VARCHAR(64) NOT NULL DEFAULT '', ScaledSourceCh VARCHAR(64) DEFAULT '',
  SourceUserId VARCHAR(64) DEFAULT '', SourceUserPw VARCHAR(64) DEFAULT '',
  SourceMRL VARCHAR(255), TriggerInfoCh VARCHAR(64) DEFAULT '',
  StreamingIp VARCHAR(64) NOT NULL DEFAULT '', StreamingPort INT NOT NULL DEFAULT 0, UnicastPort INT,
  StreamingURL VARCHAR(255), StreamingState INT NOT NULL DEFAULT 0,
  Scale FLOAT NOT NULL DEFAULT 0,
  ScaledStreamingURL VARCHAR(255), ScaledStreamingState INT NOT NULL DEFAULT 0,
  RemoteIP VARCHAR(64), RemotePort INT, NvrId INT NOT NULL DEFAULT 0
) ENGINE=MyISAM;

-- Devices (cameras, NVRs, card readers): 001, 005, 008, 016, 023.
CREATE TABLE privilege_device (
  device_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  device_name VARCHAR(255) NOT NULL DEFAULT '', device_group_id INT NOT NULL DEFAULT 9,
  device_info VARCHAR(255) NOT NULL DEFAULT '', device_path VARCHAR(255) NOT NULL DEFAULT '',
  device_args VARCHAR(255) NOT NULL DEFAULT '', device_status VARCHAR(255) NOT NULL DEFAULT '',
  device_x INT NOT NULL DEFAULT 0, device_y INT NOT NULL DEFAULT 0
) ENGINE=MyISAM;

-- Per-device recording/event settings: 005, 008, 016, 022, 023.
CREATE TABLE privilege_device_additional (
  device_id INT NOT NULL PRIMARY KEY,
  device_mac VARCHAR(64) NOT NULL DEFAULT '', live_framerate INT NOT NULL DEFAULT 1,
  recording_id INT NOT NULL DEFAULT 1, event_id INT NOT NULL DEFAULT 1, schedule_id INT NOT NULL DEFAULT 1,
  trigger_motion INT NOT NULL DEFAULT 0, trigger_alarm INT NOT NULL DEFAULT 0, trigger_duration INT NOT NULL DEFAULT 10,
  motion_type INT NOT NULL DEFAULT 1, alarm_type INT NOT NULL DEFAULT 2, enforce_status INT NOT NULL DEFAULT 0
) ENGINE=MyISAM;

-- Card reader -> cameras (priority 1 is the reader itself): 001, 005, 023.
CREATE TABLE privilege_device_relationship (
  device_id_grouper INT NOT NULL, device_id_member INT NOT NULL, priority INT NOT NULL DEFAULT 1
) ENGINE=MyISAM;

-- Channels fed to the OV receiver: 005.
CREATE TABLE privilege_device_ov_channel (device_id INT NOT NULL);

-- Device models, looked up by the Product-ID-Minor a device reports: 008, 016, 023.
CREATE TABLE privilege_device_group (
  device_group_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  device_group_name VARCHAR(64) NOT NULL DEFAULT '', device_group_info VARCHAR(255) NOT NULL DEFAULT '',
  device_group_path VARCHAR(255) NOT NULL DEFAULT '', normal_live_path VARCHAR(64) NOT NULL DEFAULT '',
  pre_alarm_path VARCHAR(64) NOT NULL DEFAULT '', trigger_info_path VARCHAR(64) NOT NULL DEFAULT '',
  is_NVR TINYINT(1) NOT NULL DEFAULT 0, is_DVR TINYINT(1) NOT NULL DEFAULT 0, DVR_channels INT NOT NULL DEFAULT 0,
  is_PTZ TINYINT(1) NOT NULL DEFAULT 0, is_faraday TINYINT(1) NOT NULL DEFAULT 0,
  live_format VARCHAR(16) NOT NULL DEFAULT '', support_quality VARCHAR(255) NOT NULL DEFAULT '',
  high_quality VARCHAR(32) NOT NULL DEFAULT '', high_maxbr INT NOT NULL DEFAULT 0, high_fr INT NOT NULL DEFAULT 0,
  middle_quality VARCHAR(32) NOT NULL DEFAULT '', middle_maxbr INT NOT NULL DEFAULT 0, middle_fr INT NOT NULL DEFAULT 0,
  remote_quality VARCHAR(32) NOT NULL DEFAULT '', remote_maxbr INT NOT NULL DEFAULT 0, remote_fr INT NOT NULL DEFAULT 0
);
INSERT INTO privilege_device_group (device_group_id, device_group_name, device_group_info, normal_live_path, pre_alarm_path,
  trigger_info_path, is_NVR, is_DVR, DVR_channels, is_faraday, live_format, support_quality,
  high_quality, high_maxbr, high_fr, middle_quality, middle_maxbr, middle_fr, remote_quality, remote_maxbr, remote_fr) VALUES
  (1, 'IPCAM100', 'IP Camera', 'live/h264', 'live/mpeg4', 'live/info', 0, 0, 0, 1, 'h264', '352x288;176x144',
   '352x288', 1024, 15, '352x288', 512, 15, '176x144', 256, 10),
  (2, 'NVR100', 'NVR', '/ch0', '/ch0', 'live/info', 1, 0, 0, 0, 'h264', '', '', 0, 0, '', 0, 0, '', 0, 0),
  (9, 'UNKNOWN', 'Unknown Device', 'live/h264', 'live/mpeg4', 'live/info', 0, 0, 0, 0, 'h264', '', '', 0, 0, '', 0, 0, '', 0, 0),
  (25, 'AVX960', 'AVX960 Card Reader', '', '', '', 0, 0, 0, 0, '', '', '', 0, 0, '', 0, 0, '', 0, 0);

-- Location of a device for event logs: 008 (joined), 023 (delete).
CREATE TABLE privilege_device_area_mapping (device_id INT NOT NULL, area_id INT NOT NULL);
CREATE TABLE privilege_area (area_id INT NOT NULL PRIMARY KEY, area_name VARCHAR(255) NOT NULL DEFAULT '', floor_id INT NOT NULL DEFAULT 0);
CREATE TABLE privilege_floor (floor_id INT NOT NULL PRIMARY KEY, floor_name VARCHAR(255) NOT NULL DEFAULT '', building_id INT NOT NULL DEFAULT 0);
CREATE TABLE privilege_building (building_id INT NOT NULL PRIMARY KEY, building_name VARCHAR(255) NOT NULL DEFAULT '');

-- Alert sound file per eAlertType name: 005.
CREATE TABLE privilege_sound (sound_name VARCHAR(64) NOT NULL PRIMARY KEY, sound_path VARCHAR(255) NOT NULL DEFAULT '');
INSERT INTO privilege_sound VALUES ('AlarmDetection', 'AlarmDetection.wav'), ('MotionDetection', 'MotionDetection.wav'),
  ('CameraOfflineDetection', 'CameraOfflineDetection.wav'), ('DiskFullAlert', 'DiskFullAlert.wav'),
  ('SystemShutdownDetection', 'SystemShutdownDetection.wav'), ('SystemStartupDetection', 'SystemStartupDetection.wav'),
  ('Entering', 'Entering.wav'), ('Exiting', 'Exiting.wav'), ('Loitering', 'Loitering.wav'), ('LeftBehind', 'LeftBehind.wav'),
  ('TakeAway', 'TakeAway.wav'), ('CameraTampered', 'CameraTampered.wav'), ('PersonnelRequired', 'PersonnelRequired.wav'),
  ('UnauthorizedLeave', 'UnauthorizedLeave.wav'), ('HardDriveMissing', 'HardDriveMissing.wav');

-- Operators (001 logs in with clerk_card_id of group 4; 023 lists them).
CREATE TABLE privilege_controller_user (
  user_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY, user_nickname VARCHAR(64) NOT NULL DEFAULT '',
  user_password VARCHAR(64) NOT NULL DEFAULT '', clerk_card_id VARCHAR(64) NOT NULL DEFAULT '', user_group_id INT NOT NULL DEFAULT 4
);
INSERT INTO privilege_controller_user VALUES (1, 'admin', 'admin', 'admin', 4);

-- Camera status and event log (008 writes, 005 reads); card_reader_trigger has the same shape.
CREATE TABLE av_status_log (
  rowid INT NOT NULL AUTO_INCREMENT PRIMARY KEY, log_id INT NOT NULL DEFAULT 0, device_id INT NOT NULL DEFAULT 0,
  device_name VARCHAR(255) NOT NULL DEFAULT '', user_id VARCHAR(255) NOT NULL DEFAULT '', user_name VARCHAR(255) NOT NULL DEFAULT '',
  user_icon_path VARCHAR(255) NOT NULL DEFAULT '', area_id INT NOT NULL DEFAULT 0, area_name VARCHAR(255) NOT NULL DEFAULT '',
  floor_id INT NOT NULL DEFAULT 0, floor_name VARCHAR(255) NOT NULL DEFAULT '', building_id INT NOT NULL DEFAULT 0,
  building_name VARCHAR(255) NOT NULL DEFAULT '', status_icon_path VARCHAR(255) NOT NULL DEFAULT '', status_time DATETIME,
  duration INT NOT NULL DEFAULT 0, is_event INT NOT NULL DEFAULT 0, event_type_id INT NOT NULL DEFAULT 0,
  is_remote INT NOT NULL DEFAULT 0, group_name VARCHAR(255) NOT NULL DEFAULT '', rfid_status_id INT NOT NULL DEFAULT 0,
  rfid_path VARCHAR(255) NOT NULL DEFAULT '', tlog_id BIGINT NOT NULL DEFAULT 0, media_name VARCHAR(255) NOT NULL DEFAULT '',
  media_path VARCHAR(255) NOT NULL DEFAULT '', temp_used INT NOT NULL DEFAULT 0, memo TEXT
) ENGINE=MyISAM;
CREATE TABLE card_reader_trigger LIKE av_status_log;

-- Recorded files (008 writes, 005 reads) and recording settings/schedules (005, 008, 022).
CREATE TABLE av_recording_log (
  rowid INT NOT NULL AUTO_INCREMENT PRIMARY KEY, device_id INT NOT NULL, start_time DATETIME, recording_path VARCHAR(255) NOT NULL DEFAULT ''
) ENGINE=MyISAM;
CREATE TABLE av_recording_info (
  recording_id INT NOT NULL PRIMARY KEY, recording_path VARCHAR(255) NOT NULL DEFAULT '',
  record_resolution VARCHAR(16) NOT NULL DEFAULT '', event_resolution VARCHAR(16) NOT NULL DEFAULT '', record_on INT NOT NULL DEFAULT 1
);
INSERT INTO av_recording_info VALUES (1, 'record\\', '4CIF', '4CIF', 1);
-- One comma-separated flag per quarter hour (96) for each day; schedule 1 records all day.
CREATE TABLE av_recording_schedule (
  schedule_id INT NOT NULL PRIMARY KEY, sun VARCHAR(255) NOT NULL DEFAULT '', mon VARCHAR(255) NOT NULL DEFAULT '',
  tue VARCHAR(255) NOT NULL DEFAULT '', wed VARCHAR(255) NOT NULL DEFAULT '', thu VARCHAR(255) NOT NULL DEFAULT '',
  fri VARCHAR(255) NOT NULL DEFAULT '', sat VARCHAR(255) NOT NULL DEFAULT ''
);
SET @allday = CONCAT(REPEAT('1,', 95), '1');
INSERT INTO av_recording_schedule VALUES (1, @allday, @allday, @allday, @allday, @allday, @allday, @allday);

-- Card reader records, card tags, card users and raw swipes: 001 (005 checks avavm600record).
CREATE TABLE avavm600record (
  SysId BIGINT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY, UserID VARCHAR(64) NOT NULL DEFAULT '', RecordTime DATETIME,
  AVM600ID VARCHAR(64) NOT NULL DEFAULT '', Address VARCHAR(64) NOT NULL DEFAULT '', ComputerTime DATETIME(6),
  UserName VARCHAR(255) NOT NULL DEFAULT '', UserNumber VARCHAR(64) NOT NULL DEFAULT '', AVM600Type VARCHAR(32) NOT NULL DEFAULT '',
  PassStatus TINYINT UNSIGNED NOT NULL DEFAULT 0
) ENGINE=MyISAM;
CREATE TABLE AvRFIDTag (
  UserID VARCHAR(64) NOT NULL, AVMID VARCHAR(64) NOT NULL,
  MonAuthorityStr VARCHAR(32), TuesAuthorityStr VARCHAR(32), WedAuthorityStr VARCHAR(32), ThurAuthorityStr VARCHAR(32),
  FriAuthorityStr VARCHAR(32), SatAuthorityStr VARCHAR(32), SunAuthorityStr VARCHAR(32),
  IsIronDoor TINYINT(1) NOT NULL DEFAULT 0, IsLight1 TINYINT(1) NOT NULL DEFAULT 0, IsLight2 TINYINT(1) NOT NULL DEFAULT 0,
  Password VARCHAR(64), Situation1To24 VARCHAR(32)
);
CREATE TABLE avuserinfo (
  id VARCHAR(64) NOT NULL PRIMARY KEY, Name VARCHAR(255) NOT NULL DEFAULT '', UserNumber VARCHAR(64) NOT NULL DEFAULT '',
  PicPath VARCHAR(255) NOT NULL DEFAULT ''
);
CREATE TABLE avcard (CardID VARCHAR(64) NOT NULL, SysDT DATETIME, Action INT NOT NULL DEFAULT 0);

-- Triggers: 001 writes card-reader rows, 008 polls and deletes them, 005 empties the table at start.
CREATE TABLE trigger_data (
  rowid INT NOT NULL AUTO_INCREMENT PRIMARY KEY, device_id INT NOT NULL DEFAULT 0, rule_id VARCHAR(64) NOT NULL DEFAULT '',
  trigger_time DATETIME, trigger_name VARCHAR(255) NOT NULL DEFAULT '', trigger_action VARCHAR(255) NOT NULL DEFAULT '',
  is_event TINYINT(1) NOT NULL DEFAULT 0, is_motion TINYINT(1) NOT NULL DEFAULT 0, trigger_from VARCHAR(64) NOT NULL DEFAULT '',
  source_content TEXT, is_used TINYINT(1) NOT NULL DEFAULT 0
);
-- Names of the trigger types that privilege_device_additional.motion_type/alarm_type point at: 008.
CREATE TABLE trigger_type (rowid INT NOT NULL PRIMARY KEY, trigger_name VARCHAR(64) NOT NULL DEFAULT '');
INSERT INTO trigger_type VALUES (1, 'Motion Trigger'), (2, 'Alarm Trigger'), (5, 'Card Reader'), (6, 'AVX960');

-- Player windows (1-4 live, 5-8 event monitors) and the cameras in their slots: 005, 016, 023.
CREATE TABLE nvr_setting (
  nvr_id INT NOT NULL PRIMARY KEY, nvr_name VARCHAR(64) NOT NULL DEFAULT '', flag_enabled INT NOT NULL DEFAULT 0,
  play_path VARCHAR(255) NOT NULL DEFAULT '', play_args VARCHAR(255), display_channels INT NOT NULL DEFAULT 0,
  screen_id INT NOT NULL DEFAULT 0
) ENGINE=MyISAM;
INSERT INTO nvr_setting (nvr_id, nvr_name, flag_enabled, play_path, play_args, display_channels) VALUES
  (1, 'Live 1', 0, '4', '1', 4), (2, 'Live 2', 1, '4', '1', 4), (3, 'Live 3', 1, '4', '1', 4), (4, 'Live 4', 1, '4', '1', 4),
  (5, 'Event 1', 1, '0', NULL, 0), (6, 'Event 2', 1, '0', NULL, 0), (7, 'Event 3', 1, '0', NULL, 0), (8, 'Event 4', 1, '0', NULL, 0);
CREATE TABLE nvr_camera_mapping (
  rowid INT NOT NULL AUTO_INCREMENT PRIMARY KEY, nvr_id INT NOT NULL, device_id INT NOT NULL DEFAULT 0
) ENGINE=MyISAM;
-- NVR channels replayed straight from their camera (016's direct mode), keyed by the channel's DeviceId.
CREATE TABLE camera_direct (
  DeviceId VARCHAR(50) NOT NULL PRIMARY KEY, SourceIp VARCHAR(64) NOT NULL DEFAULT '', SourcePort INT NOT NULL DEFAULT 0,
  SourceUserId VARCHAR(64) NOT NULL DEFAULT '', SourceUserPw VARCHAR(64) NOT NULL DEFAULT '', ScaledSourceCh VARCHAR(64) NOT NULL DEFAULT '',
  device_name VARCHAR(255) NOT NULL DEFAULT '', device_group_id INT NOT NULL DEFAULT 9, live_format VARCHAR(16) NOT NULL DEFAULT ''
);
-- Event snapshot/video folders and counts: 005, 008.
CREATE TABLE nvr_event_setting (
  event_id INT NOT NULL PRIMARY KEY, total_count INT NOT NULL DEFAULT 0, image_path VARCHAR(255) NOT NULL DEFAULT '',
  image_url VARCHAR(255) NOT NULL DEFAULT '', video_url VARCHAR(255) NOT NULL DEFAULT ''
);
INSERT INTO nvr_event_setting VALUES (1, 0, 'eventimages1\\', 'eventimages1/', '\\video');

-- Remote NVRs reached through SSH tunnels: 013. Snapshot folder of the wizard: 023.
CREATE TABLE remote_nvr_info (nvr_id INT NOT NULL PRIMARY KEY, nvr_ip VARCHAR(64) NOT NULL DEFAULT '', nvr_port INT NOT NULL DEFAULT 22);
CREATE TABLE remote_setting (rowid INT NOT NULL PRIMARY KEY, snap_path VARCHAR(255) NOT NULL DEFAULT '');

-- System settings per operator, system log and recording drives: 005.
CREATE TABLE system_config (
  user_id VARCHAR(64) NOT NULL PRIMARY KEY, alert_type INT NOT NULL DEFAULT 2, alert_folder VARCHAR(255) NOT NULL DEFAULT ''
) ENGINE=MyISAM;
INSERT INTO system_config VALUES ('1', 2, 'Default');
CREATE TABLE system_log (
  log_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY, log_content TEXT, log_time DATETIME
) ENGINE=MyISAM;
CREATE TABLE system_hdddrive (drive_rec_volume VARCHAR(255) NOT NULL DEFAULT '');
