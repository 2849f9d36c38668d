namespace dbll
{
    /// <summary>
    /// 两癌筛查任务操作日志
    /// </summary>
    public class bRzdmxtgllascrws : bRzBase { }

    /// <summary>
    /// 两癌筛查地区任务操作日志
    /// </summary>
    public class bRzdmxtgllascrwsmx : bRzBase { }

    /// <summary>
    /// 个人信息操作日志
    /// </summary>
    public class bRzsjfybjgrxx : bRzBase { }

    /// <summary>
    /// 就诊记录操作日志
    /// </summary>
    public class bRzsjfybjjzjl : bRzBase { }

    /// <summary>
    /// 病史询问操作日志
    /// </summary>
    public class bRzsjlascbsxw : bRzBase { }

    /// <summary>
    /// 宫颈癌标本记录操作日志
    /// </summary>
    public class bRzsjlascgjabbjl : bRzBase { }

    /// <summary>
    /// 宫颈癌病理诊断操作日志
    /// </summary>
    public class bRzsjlascgjablzd : bRzBase { }

    /// <summary>
    /// 宫颈癌妇科检查操作日志
    /// </summary>
    public class bRzsjlascgjafkjc : bRzBase { }

    /// <summary>
    /// 宫颈细胞学检查操作日志
    /// </summary>
    public class bRzsjlascgjagjxb : bRzBase { }

    /// <summary>
    /// 宫颈癌HPV检查操作日志
    /// </summary>
    public class bRzsjlascgjahpv : bRzBase { }

    /// <summary>
    /// 宫颈染色观察操作日志
    /// </summary>
    public class bRzsjlascgjarsgc : bRzBase { }

    /// <summary>
    /// 阴道镜检查操作日志
    /// </summary>
    public class bRzsjlascgjaydj : bRzBase { }

    /// <summary>
    /// 宫颈癌诊断操作日志
    /// </summary>
    public class bRzsjlascgjazdjl : bRzBase { }

    /// <summary>
    /// 筛查团体操作日志
    /// </summary>
    public class bRzsjlascgroup : bRzBase { }

    /// <summary>
    /// 乳腺彩超操作日志
    /// </summary>
    public class bRzsjlascrxarxcc : bRzBase { }

    /// <summary>
    /// 乳腺触诊操作日志
    /// </summary>
    public class bRzsjlascrxarxcz : bRzBase { }

    /// <summary>
    /// 乳腺钼靶操作日志
    /// </summary>
    public class bRzsjlascrxarxmb : bRzBase { }

    /// <summary>
    /// 乳腺癌诊断操作日志
    /// </summary>
    public class bRzsjlascrxazdjl : bRzBase { }

    /// <summary>
    /// 两癌筛查登记操作日志
    /// </summary>
    public class bRzsjlascscdj : bRzBase { }

    /// <summary>
    /// 两癌转介操作日志
    /// </summary>
    public class bRzsjlasczz : bRzBase { }

    /// <summary>
    /// 两癌随访操作日志
    /// </summary>
    public class OperationLogService : bRzBase { }
}
