using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Bbs.Net;

namespace Bbs.Livedoor {

    public class LivedoorThread : IBbs {
        private LivedoorUrlParse _urlParse;
        private IBbsInfo _info;

        public LivedoorThread(string url) {
            _urlParse = new LivedoorUrlParse(url, true);
        }

        public string Url {
            get {
                return _urlParse.GetThreadUrl();
            }
        }

        public bool IsEnabled {
            get {
                return _urlParse.IsEnabled;
            }
        }

        public BbsType Type {
            get {
                return BbsType.Livedoor;
            }
        }

        public BbsModeType ModeType {
            get {
                return BbsModeType.Thread;
            }
        }

        public bool IsKakikomi {
            get {
                return _urlParse.IsEnabled;
            }
        }

        public IBbsInfo GetInfo() {
            // Created once and kept, so CurrentNo carries over between GetNewList calls.
            if (_info == null) {
                _info = new LivedoorBbsInfo(_urlParse);
            }
            return _info;
        }

        public List<IBbsItem> GetList() {
            var info = GetInfo();
            // Resetting to 0 makes GetNewList fetch the whole dat.
            info.CurrentNo = 0;
            return GetNewList();
        }

        public List<IBbsItem> GetNewList() {
            var info = GetInfo();
            var url = _urlParse.GetThreadDatUrl();
            // Asks only for later posts: with CurrentNo 25 the URL gets "26-" appended.
            url = info.CurrentNo == 0 ? url : String.Format("{0}{1}-", url, info.CurrentNo + 1);
            var data = BbsNet.GetBbs(url, Encoding.GetEncoding("EUC-JP")).ContentData;
            var list = new List<IBbsItem>();
            foreach (var i in data.Split('\n')) {
                if (i.NoneValue()) {
                    continue;
                }
                // Fields split on "<>" are number, name, mail, date, body, title and ID. A line
                // with fewer than seven fields throws IndexOutOfRangeException, and a non-numeric
                // number throws FormatException.
                var tmp = i.Split(new [] { "<>" }, StringSplitOptions.None);
                var item = new BbsResItem();
                item.Url = _urlParse.GetThreadUrl();
                item.No = Convert.ToInt32(tmp[0]);
                item.Name = tmp[1];
                item.Mail = tmp[2];
                item.Date = tmp[3];
                item.Text = tmp[4].ParseTextLivedoor();
                item.ID = tmp[6];
                list.Add(item);

                // Only some lines carry the title; when present it updates the info and the cache.
                if (tmp[5].HasValue()) {
                    info.Title = tmp[5].HtmlDecode();
                    Cache.SetTitle (info.Url, info.Title);
                }
            }

            // An empty result leaves CurrentNo as it was, so the next call asks for the same
            // range.
            if (list.Count != 0) {
                info.CurrentNo = list.Last().No;
            }

            return list;
        }

        public void Kakikomi(string name, string mail, string text) {
            // rep2ではrejidを使っている。くっそめんどくさいのでやめた
            var enc = Encoding.GetEncoding("euc-jp");
            var url = _urlParse.GetKakikoUrl();
            var dir = _urlParse.Category;
            var bbs = _urlParse.Board;
            var key = _urlParse.Thread;
            var post = new Dictionary<string, string>();
            post["BBS"] = bbs;
            post["KEY"] = key;
            post["DIR"] = dir;
            post["TIME"] = "1";
            // Form values are EUC-JP bytes, URL-encoded here.
            post["submit"] = HttpUtility.UrlEncode(enc.GetBytes("書き込む"));
            post["NAME"] = HttpUtility.UrlEncode(enc.GetBytes(name));
            post["MAIL"] = HttpUtility.UrlEncode(enc.GetBytes(mail));
            post["MESSAGE"] = HttpUtility.UrlEncode(enc.GetBytes(text));

            var str = BbsNet.Post(url, Url, post, enc);

            // Success is recognised only by the page title, plain or p2-prefixed; every other
            // response throws.
            if (str.Contains("<title>書きこみました。</title>") || str.Contains("<title>p2 - 書きこみました。</title>")) {
                return;
            }

            if (str.Contains("<title>ERROR!!</title>") || str.Contains("<title>p2 - ERROR!!</title>")) {
                var m = str.Match("<b>ERROR!!<br><br>(.*?)</b>");
                if (m.Success) {
                    throw new BbsKakikoException(m.Groups[1].Value);
                }
                else {
                    throw new BbsKakikoException("不明なエラーです\r\n\r\n" + str);
                }
            }
            else {
                throw new BbsKakikoException("不明なエラーです2\r\n\r\n" + str);
            }
        }
    }
}
