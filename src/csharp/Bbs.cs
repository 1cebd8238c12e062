using System.Collections.Generic;

namespace VelmeMex {

    public enum NodeType {
        Tag,
        EndTag,
        Text,
        SelfComplete
    }

}

namespace Bbs {

    //---------------------------
    // Cacheより 
    //---------------------------
    public enum BbsType {
        Ch,
        Livedoor,
        YY
    }

    //---------------------------
    // Bbsより 
    //---------------------------
    public enum BbsModeType {
        Root,
        Board,
        Thread,
        Etc
    }

    /// <summary>
    /// GetList reloads from the first item, while GetNewList returns only items after those already
    /// fetched, as LivedoorThread does.
    /// </summary>
    public interface IBbs {
        string Url { get; }
        bool IsEnabled { get; }
        BbsType Type { get; }
        BbsModeType ModeType { get; }
        bool IsKakikomi { get; }

        IBbsInfo GetInfo();
        List<IBbsItem> GetList();
        List<IBbsItem> GetNewList();
        void Kakikomi(string name, string mail, string text);
    }

    public interface IBbsInfo {
        string Url { get; set; }
        string Title { get; set; }
        int ThreadMax { get; set; }
        /// <summary>
        /// Number of the last item already read; 0 means nothing yet, so the next fetch starts from
        /// the beginning.
        /// </summary>
        int CurrentNo { get; set; }
    }

    public interface IBbsItem {
        int No { get; set; }
        string Url { get; set; }
        string Text { get; set; }
        object Tag { get; set; }
    }

    public interface IBbsUrlParse {
        // UrlParse
        bool IsEnabled { get; }
        string Url { get; }

        string GetThreadUrl();
        string GetThreadUrl(string thread);
        string GetThreadDatUrl();
        string GetBoradUrl();
        string GetBoradDatUrl();
        string GetKakikoUrl();
    }

}
