namespace dbll
{
    /// <summary>
    /// 单位
    /// </summary>
    public class bDmxtgldwdm : bBase<db.UnitCode> { }

    /// <summary>
    /// 单位科室
    /// </summary>
    public class bDmxtgldwdmbmks : bBase<db.dm_xtgl_dwdm_bmks> { }

    /// <summary>
    /// 申请单模板
    /// </summary>
    public class bDmxtglfybjsqd : bBase<db.dm_xtgl_fybj_sqd> { }

    /// <summary>
    /// 两癌筛查任务
    /// </summary>
    public class bDmxtgllascrws : bBase<db.dm_xtgl_lasc_rws> { }

    /// <summary>
    /// 两癌筛查地区任务
    /// </summary>
    public class bDmxtgllascrwsmx : bBase<db.dm_xtgl_lasc_rws_mx> { }

    /// <summary>
    /// 数据字典项
    /// </summary>
    public class bDmxtglsjzdxm : bBase<db.DictionaryItem> { }

    /// <summary>
    /// 行政区划
    /// </summary>
    public class bDmxtglxzdq : bBase<db.dm_xtgl_xzdq> { }

    /// <summary>
    /// 乳腺癌诊断
    /// </summary>
    public class BreastDiagnosisService : bBase<db.sj_lasc_rxa_zdjl> { }

    /// <summary>
    /// 就诊记录
    /// </summary>
    public class bSjfybjjzjl : bBase<db.LisResultRecord> { }

    /// <summary>
    /// 化验检查明细
    /// </summary>
    public class bSjfybjyzjlhyjcmx : bBase<db.LisResultDetail> { }

    /// <summary>
    /// 影像检查
    /// </summary>
    public class bSjfybjyzjlyxjc : bBase<db.sj_fybj_yzjl_yxjc> { }

    /// <summary>
    /// 病史询问
    /// </summary>
    public class bSjlascbsxw : bBase<db.sj_lasc_bsxw> { }

    /// <summary>
    /// 宫颈癌标本记录
    /// </summary>
    public class bSjlascgjabbjl : bBase<db.sj_lasc_gja_bbjl> { }

    /// <summary>
    /// 宫颈癌病理诊断
    /// </summary>
    public class bSjlascgjablzd : bBase<db.sj_lasc_gja_blzd> { }

    /// <summary>
    /// 宫颈癌妇科检查
    /// </summary>
    public class bSjlascgjafkjc : bBase<db.sj_lasc_gja_fkjc> { }

    /// <summary>
    /// 宫颈细胞学检查
    /// </summary>
    public class bSjlascgjagjxb : bBase<db.sj_lasc_gja_gjxb> { }

    /// <summary>
    /// 宫颈癌HPV检查
    /// </summary>
    public class bSjlascgjahpv : bBase<db.sj_lasc_gja_hpv> { }

    /// <summary>
    /// 宫颈染色观察
    /// </summary>
    public class bSjlascgjarsgc : bBase<db.sj_lasc_gja_rsgc> { }

    /// <summary>
    /// 阴道镜检查
    /// </summary>
    public class bSjlascgjaydj : bBase<db.sj_lasc_gja_ydj> { }

    /// <summary>
    /// 筛查团体
    /// </summary>
    public class bSjlascgroup : bBase<db.sj_lasc_group> { }

    /// <summary>
    /// 乳腺彩超
    /// </summary>
    public class bSjlascrxarxcc : bBase<db.sj_lasc_rxa_rxcc> { }

    /// <summary>
    /// 乳腺触诊
    /// </summary>
    public class bSjlascrxarxcz : bBase<db.sj_lasc_rxa_rxcz> { }

    /// <summary>
    /// 乳腺钼靶
    /// </summary>
    public class bSjlascrxarxmb : bBase<db.sj_lasc_rxa_rxmb> { }

    /// <summary>
    /// 筛查登记挂号信息
    /// </summary>
    public class bSjlascscdjextend : bBase<db.sj_lasc_scdj_extend> { }

    /// <summary>
    /// 两癌转介
    /// </summary>
    public class bSjlasczz : bBase<db.sj_lasc_zz> { }

    /// <summary>
    /// 图片
    /// </summary>
    public class bSjphotoimg : bBase<db.sj_photo_img> { }

    /// <summary>
    /// 签名图片
    /// </summary>
    public class bSjsignimg : bBase<db.sj_sign_img> { }

    /// <summary>
    /// 宫颈癌诊断
    /// </summary>
    public class CervicalDiagnosisService : bBase<db.sj_lasc_gja_zdjl> { }

    /// <summary>
    /// 个人信息
    /// </summary>
    public class PersonalInfoService : bBase<db.PersonalInfo> { }

    /// <summary>
    /// 两癌随访
    /// </summary>
    public class ScreeningFollowUpService : bBase<db.sj_lasc_sfdj> { }

    /// <summary>
    /// 两癌筛查登记
    /// </summary>
    public class ScreeningRegistrationService : bBase<db.sj_lasc_scdj> { }
}
