namespace IxveRex {
    // 站点公告；字符串字段初始为空串而非 null。
    internal class Notice { public string Title = "", Date = "", Url = ""; }
}
