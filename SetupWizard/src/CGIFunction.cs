/*
 * Drives a device's HTTP CGI interface during setup. Each public method builds a URL from ip, port
 * and query parameters, sends a request carrying a NetworkCredential, and maps the outcome to
 * Enum_QueryResult. GetModel reads key=value lines from Login.cgi to report product id, MAC and
 * source count. The Set methods write configuration through Config.cgi or PwdGrp.cgi, and
 * SetNVRSubStream chains two requests, reading a stream profile id before setting that profile's
 * encoder limits. Every exception is caught, traced and turned into Error, so callers learn of
 * failures only through the return value and, for GetModel, CGIError.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Diagnostics;

namespace SetupWizard
{
    public class CGIFunction
    {

        /// <summary>
        /// Holds the exception caught by the most recent failing GetModel call; a later successful
        /// call leaves it unchanged.
        /// </summary>
        public Exception CGIError { get; set; }
        /// <summary>
        /// Result codes for the calls below; the methods shown here return only OK or Error.
        /// </summary>
        public enum Enum_QueryResult
        {
            OK = 0,
            Error = 1,
            NOdata = 2,
            NOeventid = 3,
        }

        public Enum_QueryResult GetModel(string ip, string port, string username, string password, out string productid, out string mac, out int channel)
        {
            // Defaults returned when the reply lacks a key: channel stays 6 unless a
            // Video-NbrOfSources value parses as an integer.
            channel = 6;
            productid = "";
            mac = "";
            Enum_QueryResult result = Enum_QueryResult.OK;



            try
            {
                string path = "http://" + ip + ":" + port + "/cgi-bin/guest/Login.cgi";

                var _request = (HttpWebRequest)WebRequest.Create(new Uri(path));
                _request.Credentials = new NetworkCredential(username, password);
                // Timeout is in milliseconds, so the device has 20 seconds to answer; expiry
                // throws and yields Error.
                _request.Timeout = 20000;                

                HttpWebResponse _response = (HttpWebResponse)_request.GetResponse();
                var _responseStream = _response.GetResponseStream();
                TextReader _textReader = new StreamReader(_responseStream, System.Text.Encoding.GetEncoding("Big5"));
                // productid briefly holds the whole reply; if no Product-ID-Minor line follows,
                // the caller receives that full text.
                productid = _textReader.ReadToEnd();
                // Lines are split on '\n' only, so with CRLF replies each value keeps a trailing
                // '\r', which is cut off the text values below (TryParse allows it).
                string[] lines = productid.Split('\n');

                foreach (var l in lines)
                {
                    // A line matches only when the text before its first '=' equals the key
                    // exactly, and only the segment after that '=' is taken. A matching line with
                    // no '=' makes index 1 throw, which ends in Error. Later matching lines
                    // overwrite earlier ones, so "Video-NbrOfSources=4" gives channel 4.
                    if (l.Split('=')[0] == "Product-ID-Minor")
                    {
                        productid = l.Split('=')[1].TrimEnd('\r');
                    }

                    if (l.Split('=')[0] == "MAC-Address")
                    {
                        mac = l.Split('=')[1].TrimEnd('\r');
                    }

                    if (l.Split('=')[0] == "Video-NbrOfSources")
                    {
                        int ichannel;
                        if (Int32.TryParse(l.Split('=')[1], out ichannel))
                        {
                            channel = ichannel;
                        }
                    }

                }

                _textReader.Close();
                _response.Close();

            }
            catch (Exception ex)
            {
                // Only the message is traced; the full exception is kept in CGIError for the
                // caller.
                Trace.WriteLine(ex.Message);
                result = Enum_QueryResult.Error;
                CGIError = ex;

            }

            return result;
        }


        /// <summary>
        /// Sets the device's max_user value through the supervisor PwdGrp.cgi path, using 10 when
        /// max is omitted. The reply body is ignored, so OK means only that the request completed
        /// without throwing; GetResponse throws WebException on error statuses.
        /// </summary>
        public Enum_QueryResult SetUserCount(string ip, string port, string username, string password, int max = 10)
        {
            Enum_QueryResult result = Enum_QueryResult.OK;
            try
            {
                string path = "http://" + ip + ":" + port + "/cgi-bin/supervisor/PwdGrp.cgi?action=update&max_user=" + max.ToString();

                var _request = (HttpWebRequest)WebRequest.Create(new Uri(path));
                _request.Credentials = new NetworkCredential(username, password);
                _request.Timeout = 20000;
                HttpWebResponse _response = (HttpWebResponse)_request.GetResponse();


                _response.Close();

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                result = Enum_QueryResult.Error;
            }

            return result;
        }

        /// <summary>
        /// Writes one key per call, so channel 2 and fps 15 send NVR.Camera.CH2.LiveIPS=15. As with
        /// SetUserCount, only a thrown exception makes the result Error.
        /// </summary>
        public Enum_QueryResult SetNVRMainStream(string ip, string port, string username, string password, int channel, int fps)
        {
            Enum_QueryResult result = Enum_QueryResult.OK;
            try
            {
                string path = "http://" + ip + ":" + port + "/cgi-bin/user/Config.cgi?action=set&NVR.Camera.CH" + channel.ToString() + ".LiveIPS=" + fps.ToString();

                var _request = (HttpWebRequest)WebRequest.Create(new Uri(path));
                _request.Credentials = new NetworkCredential(username, password);
                _request.Timeout = 20000;
                HttpWebResponse _response = (HttpWebResponse)_request.GetResponse();

                _response.Close();

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                result = Enum_QueryResult.Error;
            }

            return result;
        }



        public Enum_QueryResult SetNVRSubStream(string ip, string port, string username, string password, int channel, int fps)
        {
            Enum_QueryResult result = Enum_QueryResult.OK;
            try
            {
                // First request: reads the mobile stream settings of the NVR channel as text, with
                // a longer 30 second timeout.
                string path = "http://" + ip + ":" + port + "/cgi-bin/user/Stream.cgi?action=get&operate=redirect&nvr_channel=" + channel.ToString() + "&video_source=mobile";
                var _request = (HttpWebRequest)WebRequest.Create(new Uri(path));
                _request.Credentials = new NetworkCredential(username, password);
                _request.Timeout = 30000;
                HttpWebResponse _response = (HttpWebResponse)_request.GetResponse();


                // If the first reply is not 200 OK, nothing is written and the method still
                // returns OK.
                if (_response.StatusCode == HttpStatusCode.OK)
                {
                    var _responseStream = _response.GetResponseStream();
                    TextReader _textReader = new StreamReader(_responseStream, System.Text.Encoding.GetEncoding("Big5"));
                    var list = _textReader.ReadToEnd().Split('\n');
                    _textReader.Close();
                    _response.Close();

                    var id = "";
                    // Only the first line containing Stream.Profile.Id is used; if it has no '=',
                    // the loop stops with id still empty. A line "Stream.Profile.Id=3\r" gives id
                    // "3".
                    for (int i = 0; i < list.Length; i++)
                    {
                        //Stream.Profile.Id=
                        if (list[i].IndexOf("Stream.Profile.Id") != -1)
                        {
                            var arg = list[i].Split('=');
                            if (arg.Length <= 1)
                                break;

                            id = arg[1].TrimEnd('\r');
                            break;
                        }
                    }

                    // All three keys address the profile id that was read (as 016 does). An
                    // empty id, when no Stream.Profile.Id
                    // line came back, yields the key
                    // "Media.Profiles.Profile.VideoEncoderConfiguration.Quality".
                    path = "http://" + ip + ":" + port + "/cgi-bin/user/Config.cgi?action=set&Media.Profiles.Profile" + id + ".VideoEncoderConfiguration.Quality=5&" +
                        "Media.Profiles.Profile" + id + ".VideoEncoderConfiguration.RateControl.FrameRateLimit=" + fps.ToString() + "&" +
                        "Media.Profiles.Profile" + id + ".VideoEncoderConfiguration.RateControl.BitrateLimit=200&operate=redirect&nvr_channel="
                        + channel.ToString() + "&video_source=mobile";
                    // Second request: with id "3" and fps 5 it sets Profile3's quality to 5, its
                    // frame-rate limit to 5 and its bitrate limit to 200, on the same channel and
                    // mobile source as the read.
                    _request = (HttpWebRequest)WebRequest.Create(new Uri(path));
                    _request.Credentials = new NetworkCredential(username, password);
                    _request.Timeout = 20000;
                    _response = (HttpWebResponse)_request.GetResponse();

                    // A completed reply with any status other than 200 still counts as Error here.
                    if (_response.StatusCode != HttpStatusCode.OK)
                    {
                        result = Enum_QueryResult.Error;
                    }

                    _response.Close();
                }
                else
                {
                    _response.Close();
                }

                _request = null;

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                result = Enum_QueryResult.Error;
            }

            return result;
        }



        /// <summary>
        /// Applies per-camera frame rate and bitrate values from setting, placing its members into
        /// the query through string concatenation.
        /// </summary>
        public Enum_QueryResult SetCameraStream(string ip, string port, string username, string password, CameraDefaultSetting setting)
        {
            Enum_QueryResult result = Enum_QueryResult.OK;
            try
            {
                // The flag is compared as the exact string "True", so other spellings such as
                // "true" take the single-framerate branch.
                if (setting.IsFaraday == "True")
                {

                    // Writes Framerate and MaxBitrate under Video.I0.Mpeg4.<name> for three
                    // qualities, the names themselves coming from the Remote_Quality,
                    // Hight_Quality and Middle_Quality values.
                    string path = "http://" + ip + ":" + port + "/cgi-bin/user/Config.cgi?action=set&" +
                                 "Video.I0.Mpeg4." + setting.Remote_Quality + ".Framerate=" + setting.Remote_fr + "&" +
                                 "Video.I0.Mpeg4." + setting.Remote_Quality + ".MaxBitrate=" + setting.Remote_maxbr + "&" +
                                 "Video.I0.Mpeg4." + setting.Hight_Quality + ".Framerate=" + setting.Hight_fr + "&" +
                                 "Video.I0.Mpeg4." + setting.Hight_Quality + ".MaxBitrate=" + setting.Hight_maxbr + "&" +
                                 "Video.I0.Mpeg4." + setting.Middle_Quality + ".Framerate=" + setting.Middle_fr + "&" +
                                 "Video.I0.Mpeg4." + setting.Middle_Quality + ".MaxBitrate=" + setting.Middle_maxbr;

                    var _request = (HttpWebRequest)WebRequest.Create(new Uri(path));
                    _request.Credentials = new NetworkCredential(username, password);
                    _request.Timeout = 20000;
                    HttpWebResponse _response = (HttpWebResponse)_request.GetResponse();
                    _response.Close();
                    _request = null;
                }
                else
                {
                    // Otherwise only one frame rate is set, taken from Remote_fr; no bitrate
                    // fields are sent.
                    string path = "http://" + ip + ":" + port + "/cgi-bin/user/Config.cgi?action=set&Video.I0.Framerate="
                         + setting.Remote_fr;
                    var _request = (HttpWebRequest)WebRequest.Create(new Uri(path));
                    _request.Credentials = new NetworkCredential(username, password);
                    _request.Timeout = 20000;
                    HttpWebResponse _response = (HttpWebResponse)_request.GetResponse();
                    _response.Close();
                }


            }
            catch (Exception ex)
            {
                // Failures here are traced but not stored in CGIError.
                Trace.WriteLine(ex.Message);
                result = Enum_QueryResult.Error;
            }

            return result;
        }

    }
}
