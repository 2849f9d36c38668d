-- 两癌筛查：表、视图与过程（MariaDB）。库名 lasc_dm（代码库）与 lasc_fn（业务库）由装载时替换为设置中的库名。

create table lasc_dm.dm_xtgl_czy (
  yhid varchar(64),
  czyid varchar(64),
  czyjb int,
  dqid varchar(64),
  dwid varchar(64),
  dwmc text,
  ksid varchar(64),
  ksmc text,
  ryid varchar(64),
  xm text
);

create table lasc_dm.dm_xtgl_dwdm (
  yhid varchar(64),
  dwid varchar(64),
  dqid varchar(64),
  last_modified datetime,
  lxdh text,
  mc text,
  xzjb int,
  zt tinyint unsigned
);

create table lasc_dm.dm_xtgl_dwdm_bmks (
  yhid varchar(64),
  ksid varchar(64),
  dwid varchar(64),
  last_modified datetime,
  mc text,
  zt tinyint unsigned
);

create table lasc_dm.dm_xtgl_fybj_sqd (
  yhid varchar(64),
  sqdid varchar(64),
  bz text,
  dwid varchar(64),
  ksid varchar(64),
  last_modified datetime,
  mkid varchar(64),
  sqddm text,
  sqdmc text,
  zt tinyint unsigned
);

create table lasc_dm.dm_xtgl_lasc_rws (
  yhid varchar(64),
  rwid varchar(64),
  dwid varchar(64),
  last_modified datetime,
  mkid varchar(64),
  nf int,
  rw_jssj datetime,
  rw_kssj datetime,
  rw_pq_xzjb tinyint unsigned,
  rw_pq_xzjbmc text,
  rw_pqrw tinyint(1),
  rw_zddwid varchar(64),
  rw_zddwmc text,
  rw_zdr text,
  rw_zdrid varchar(64),
  rw_zdrq datetime,
  rwmc text,
  rwzs bigint,
  wczs int,
  zt tinyint unsigned
);

create table lasc_dm.dm_xtgl_lasc_rws_mx (
  yhid varchar(64),
  rwid varchar(64),
  dqid varchar(64),
  rws int,
  wcs int,
  zt tinyint unsigned,
  last_modified datetime
);

create table lasc_dm.dm_xtgl_rydm (
  yhid varchar(64),
  ryid varchar(64),
  dwid varchar(64),
  last_modified datetime,
  lxdh text,
  xm text,
  zt tinyint unsigned
);

create table lasc_dm.dm_xtgl_sjzdxm (
  yhid varchar(64),
  xmid varchar(64),
  last_modified datetime,
  mc text,
  xh int,
  zdlbid varchar(64),
  zt tinyint unsigned
);

create table lasc_dm.dm_xtgl_xzdq (
  yhid varchar(64),
  dqid varchar(64),
  arrdqid varchar(64),
  cun text,
  dqmc text,
  last_modified datetime,
  sheng text,
  shi text,
  sjdqid varchar(64),
  xian text,
  xiang text,
  xzjb int,
  zt tinyint unsigned
);

create table lasc_fn.sj_fybj_grxx (
  yhid varchar(64),
  grid varchar(64),
  csrq datetime,
  dwid varchar(64),
  gj text,
  hjfl text,
  hkdz text,
  hkdz_dqid varchar(64),
  hyzk text,
  jtzz text,
  jtzz_dqid varchar(64),
  last_modified datetime,
  lxdh text,
  mz text,
  sfz_hm text,
  sfz_lx text,
  whcd text,
  xm text,
  ycs_cc tinyint unsigned,
  ycs_yc tinyint unsigned,
  yjs_cc tinyint unsigned,
  yjs_jj tinyint(1),
  yjs_jq text,
  yjs_l text,
  yjs_s text,
  yjs_tj text,
  yjs_xk text,
  yjs_zq text,
  zt tinyint unsigned
);

create table lasc_fn.sj_fybj_jzjl (
  yhid varchar(64),
  jzid varchar(64),
  daid varchar(64),
  dwid varchar(64),
  dyb text,
  dybid varchar(64),
  grid varchar(64),
  jzrq datetime,
  ksid varchar(64),
  ksmc text,
  last_modified datetime,
  ys text,
  ysid varchar(64),
  zt tinyint unsigned
);

create table lasc_fn.sj_fybj_sqd (
  yhid varchar(64),
  sqdh varchar(64),
  daid varchar(64),
  dwid varchar(64),
  dyb text,
  dybid varchar(64),
  grid varchar(64),
  ksid varchar(64),
  last_modified datetime,
  mkid varchar(64),
  sqddm text,
  sqdlx text,
  sqdmc text,
  sqrq datetime,
  zt tinyint unsigned
);

create table lasc_fn.sj_fybj_tzxx (
  yhid varchar(64),
  tzid varchar(64),
  content text,
  dwid varchar(64),
  dyb text,
  dybid varchar(64),
  fsr text,
  fsrid varchar(64),
  fsrq datetime,
  jsr text,
  jsrid varchar(64),
  last_modified datetime,
  title text,
  type text,
  ydbz tinyint(1),
  zt tinyint unsigned
);

create table lasc_fn.sj_fybj_yzjl_hyjcmx (
  yhid varchar(64),
  mxid varchar(64),
  dw text,
  dwid varchar(64),
  jg text,
  jzid varchar(64),
  last_modified datetime,
  xmmc text,
  ywsx text,
  zt tinyint unsigned
);

create table lasc_fn.sj_fybj_yzjl_yxjc (
  yhid varchar(64),
  yxid varchar(64),
  dwid varchar(64),
  jzid varchar(64),
  last_modified datetime,
  yxjl text,
  yxlr text,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_bsxw (
  yhid varchar(64),
  djid varchar(64),
  bs_gja_bdyc text,
  bs_gja_byff text,
  bs_gja_byff_byy tinyint unsigned,
  bs_gja_byff_jyq tinyint unsigned,
  bs_gja_byff_qt text,
  bs_gja_xjcx text,
  bs_rxa_brs_y tinyint unsigned,
  dwid varchar(64),
  grid varchar(64),
  jws_gja_cinyx text,
  jws_gja_cinyx_bz text,
  jws_gja_gja text,
  jws_gja_gja_bz text,
  jws_gja_gjxbxyx_jg text,
  jws_gja_gjxbxyx_yf int,
  jws_gja_hpvyx text,
  jws_gja_hpvyx_bz text,
  jws_gja_jzzls text,
  jws_gja_jzzls_bz text,
  jws_gja_jzzls_gx text,
  jws_gja_qtzl text,
  jws_gja_qtzl_bz text,
  jws_gja_sc text,
  jws_gja_szdgr text,
  jws_gja_szdgr_bz text,
  jws_rxa_jszl text,
  jws_rxa_jszl_bz text,
  jws_rxa_jzzls text,
  jws_rxa_jzzls_bz text,
  jws_rxa_jzzls_gx text,
  jws_rxa_qt text,
  jws_rxa_rxa text,
  jws_rxa_rxa_bz text,
  jws_rxa_rxbk text,
  jws_rxa_rxbk_bz text,
  jws_rxa_rxhj text,
  jws_rxa_rxhj_bljg text,
  jws_rxa_rxhj_bz text,
  jws_rxa_rxhj_cs tinyint unsigned,
  jws_rxa_sc text,
  jws_rxa_sclr text,
  jws_rxa_scnf text,
  jws_rxa_sss text,
  jws_rxa_sss_bljg text,
  jws_rxa_sss_bz text,
  jws_rxa_sss_cs tinyint unsigned,
  last_modified datetime,
  xwdwid varchar(64),
  xwdwmc text,
  xwr text,
  xwrid varchar(64),
  xwrq datetime,
  yjs_mcyj datetime,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_gja_bbjl (
  yhid varchar(64),
  djid varchar(64),
  bblx varchar(64),
  bbbh varchar(64),
  bzsm text,
  dwid varchar(64),
  last_modified datetime,
  repidea text,
  seeinfo text,
  xtbh text,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_gja_blzd (
  yhid varchar(64),
  djid varchar(64),
  blzd text,
  blzd_mx text,
  dwid varchar(64),
  last_modified datetime,
  zdjgid varchar(64),
  zdjgmc text,
  zdr text,
  zdrid varchar(64),
  zdrq datetime,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_gja_fkjc (
  yhid varchar(64),
  djid varchar(64),
  dwid varchar(64),
  fj text,
  fj_sm text,
  fj_zw_l_dx text,
  fj_zw_l_wz text,
  fj_zw_l_xz text,
  fj_zw_r_dx text,
  fj_zw_r_wz text,
  fj_zw_r_xz text,
  fmw text,
  fmw_dc text,
  fmw_jdnj text,
  fmw_jsjmj text,
  fmw_qjd text,
  fmw_qt text,
  fmw_sm text,
  fmw_xsxb text,
  jcdwid varchar(64),
  jcdwmc text,
  jcr text,
  jcrid varchar(64),
  jcrq datetime,
  last_modified datetime,
  lczd text,
  lczd_bz text,
  wy text,
  wy_sm text,
  yd text,
  yd_sm text,
  zg text,
  zg_sm text,
  zg_zd text,
  zg_zw_dx text,
  zg_zw_wz text,
  zg_zw_xz text,
  zgj text,
  zgj_sm text,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_gja_gjxb (
  yhid varchar(64),
  djid varchar(64),
  bgr text,
  bgrid varchar(64),
  bgrq datetime,
  bsfj text,
  dwid varchar(64),
  jcdh text,
  jcdwid varchar(64),
  jcdwmc text,
  last_modified datetime,
  qcfs text,
  tbs text,
  ydj text,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_gja_hpv (
  yhid varchar(64),
  djid varchar(64),
  bz text,
  dwid varchar(64),
  hpv_fx text,
  hpv_jg text,
  hpv_lx text,
  jc_next text,
  jcdh text,
  jcdwid varchar(64),
  jcdwmc text,
  jcr text,
  jcrid varchar(64),
  jcrq datetime,
  last_modified datetime,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_gja_rsgc (
  yhid varchar(64),
  djid varchar(64),
  dwid varchar(64),
  jcdwid varchar(64),
  jcdwmc text,
  jcr text,
  jcrid varchar(64),
  jcrq datetime,
  last_modified datetime,
  via text,
  via_1 text,
  via_2 text,
  via_3 text,
  via_4 text,
  vili text,
  vili_1 text,
  vili_2 text,
  vili_3 text,
  vili_4 text,
  ydj text,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_gja_ydj (
  yhid varchar(64),
  djid varchar(64),
  bz text,
  dwid varchar(64),
  jcjg text,
  jcr text,
  jcrid varchar(64),
  jcrq datetime,
  jcyyid varchar(64),
  jcyymc text,
  jjjc_yy text,
  jjjc_yy_sm text,
  jsjc text,
  last_modified datetime,
  zdjg text,
  zdjg_sm text,
  zt tinyint unsigned,
  zzbl text
);

create table lasc_fn.sj_lasc_gja_zdjl (
  yhid varchar(64),
  djid varchar(64),
  dwid varchar(64),
  last_modified datetime,
  zdjgid varchar(64),
  zdjgmc text,
  zdjl text,
  zdjl_jb text,
  zdjl_zl text,
  zdr text,
  zdrid varchar(64),
  zdrq datetime,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_group (
  yhid varchar(64),
  groupid varchar(64),
  dwid varchar(64),
  groupType text,
  groupname text,
  last_modified datetime,
  nf int,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_rxa_rxcc (
  yhid varchar(64),
  djid varchar(64),
  bcdh text,
  clyj text,
  dwid varchar(64),
  jcbw text,
  jcdwid varchar(64),
  jcdwmc text,
  jcjg text,
  jcjg_sm text,
  jcrq datetime,
  jcys text,
  jcysid varchar(64),
  l_csms text,
  l_csms_nz text,
  l_csms_rdgkz text,
  l_csms_zs text,
  l_zkms_fj text,
  l_zkms_tsqk text,
  l_zkms_yelbj text,
  l_zkms_zk text,
  l_zkms_zk_bj text,
  l_zkms_zk_bw text,
  l_zkms_zk_bytz text,
  l_zkms_zk_dx text,
  l_zkms_zk_fx text,
  l_zkms_zk_gh text,
  l_zkms_zk_hslx text,
  l_zkms_zk_hstz text,
  l_zkms_zk_sz tinyint unsigned,
  l_zkms_zk_xlfb text,
  l_zkms_zk_xx text,
  l_zkms_zk_xz text,
  l_zkms_zk_zwzz text,
  l_zksm_zk_sz_jl decimal(18,2),
  last_modified datetime,
  r_csms text,
  r_csms_nz text,
  r_csms_rdgkz text,
  r_csms_zs text,
  r_zkms_fj text,
  r_zkms_tsqk text,
  r_zkms_yelbj text,
  r_zkms_zk text,
  r_zkms_zk_bj text,
  r_zkms_zk_bw text,
  r_zkms_zk_bytz text,
  r_zkms_zk_dx text,
  r_zkms_zk_fx text,
  r_zkms_zk_gh text,
  r_zkms_zk_hslx text,
  r_zkms_zk_hstz text,
  r_zkms_zk_sz tinyint unsigned,
  r_zkms_zk_xlfb text,
  r_zkms_zk_xx text,
  r_zkms_zk_xz text,
  r_zkms_zk_zwzz text,
  r_zksm_zk_sz_jl decimal(18,2),
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_rxa_rxcz (
  yhid varchar(64),
  djid varchar(64),
  cbzd text,
  cbzd_sm text,
  dwid varchar(64),
  jc_next text,
  jcdwid varchar(64),
  jcdwmc text,
  jcrq datetime,
  jcys text,
  jcysid varchar(64),
  l_fr text,
  l_pf text,
  l_rt text,
  l_rxtt text,
  l_sgslbj text,
  l_xt text,
  l_ylbj text,
  l_yy text,
  l_zk text,
  l_zk_bm text,
  l_zk_by text,
  l_zk_dx text,
  l_zk_hdd text,
  l_zk_xz text,
  l_zk_yd text,
  last_modified datetime,
  r_fr text,
  r_pf text,
  r_rt text,
  r_rxtt text,
  r_sgslbj text,
  r_xt text,
  r_ylbj text,
  r_yy text,
  r_zk text,
  r_zk_bm text,
  r_zk_by text,
  r_zk_dx text,
  r_zk_hdd text,
  r_zk_xz text,
  r_zk_yd text,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_rxa_rxmb (
  yhid varchar(64),
  djid varchar(64),
  bgr text,
  bgrid varchar(64),
  bgrq datetime,
  bz text,
  clyj text,
  dwid varchar(64),
  jcdh text,
  jcdwid varchar(64),
  jcdwmc text,
  l_fl text,
  l_zk text,
  l_zk_bw text,
  l_zk_bw_sz tinyint unsigned,
  l_zk_bw_sz_jl decimal(18,2),
  l_zk_dx text,
  l_zk_jgwl text,
  l_zk_kygh text,
  l_zk_qt text,
  last_modified datetime,
  r_fl text,
  r_zk text,
  r_zk_bw text,
  r_zk_bw_sz tinyint unsigned,
  r_zk_bw_sz_jl decimal(18,2),
  r_zk_dx text,
  r_zk_jgwl text,
  r_zk_kygh text,
  r_zk_qt text,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_rxa_zdjl (
  yhid varchar(64),
  djid varchar(64),
  bljc text,
  bljcdwid varchar(64),
  bljcdwmc text,
  bljcrq datetime,
  blzdr text,
  blzdrid varchar(64),
  bz text,
  ctnm text,
  ctnm_fq text,
  ctnm_m text,
  ctnm_n text,
  ctnm_t text,
  dwid varchar(64),
  last_modified datetime,
  ptnm text,
  ptnm_fq text,
  ptnm_m text,
  ptnm_n text,
  ptnm_t text,
  zdjgid varchar(64),
  zdjgmc text,
  zdjl text,
  zdjl_mx text,
  zdr text,
  zdrid varchar(64),
  zdrq datetime,
  zfqk text,
  zlqk text,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_scdj (
  yhid varchar(64),
  djid varchar(64),
  czrk tinyint unsigned,
  djjgid varchar(64),
  djjgmc text,
  djr text,
  djrid varchar(64),
  djrq datetime,
  dwid varchar(64),
  grid varchar(64),
  groupid varchar(64),
  gzs tinyint(1),
  hyzk text,
  jhnl tinyint unsigned,
  jtsr text,
  larztj text,
  lasc tinyint(1),
  lasc_gja tinyint(1),
  lasc_gja_finish tinyint(1),
  lasc_process text,
  lasc_rq datetime,
  lasc_rxa tinyint(1),
  lasc_rxa_finish tinyint(1),
  lasc_scdwid varchar(64),
  lasc_scdwmc text,
  lasc_sm text,
  last_modified datetime,
  lxdh text,
  rylx text,
  scbh text,
  sclx text,
  tgcl_sg decimal(18,2),
  tgcl_tz decimal(18,2),
  wjqk text,
  ylfyly text,
  zt tinyint unsigned,
  zxqs_ha text,
  zxqs_ha_gx text,
  zxqs_ha_mc text,
  zxzxqk text,
  zy text,
  zy_mx text
);

create table lasc_fn.sj_lasc_scdj_extend (
  yhid varchar(64),
  djid varchar(64),
  bz text,
  dwid varchar(64),
  ghid varchar(64),
  ghrq datetime,
  ksid varchar(64),
  ksmc text,
  last_modified datetime,
  patientid varchar(64),
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_sfdj (
  yhid varchar(64),
  sfid varchar(64),
  djid varchar(64),
  dwid varchar(64),
  gja_jszl text,
  gja_jszl_bz text,
  gja_jszl_dwmc text,
  gja_jszl_ff text,
  gja_jszl_rq datetime,
  last_modified datetime,
  qtzl_jszl text,
  qtzl_jszl_bz text,
  qtzl_sfqk text,
  rxa_bljc text,
  rxa_bljcjgmc text,
  rxa_bljcrq datetime,
  rxa_bljgjgid varchar(64),
  rxa_blzdr text,
  rxa_blzdrid varchar(64),
  rxa_jszl text,
  rxa_jszl_bz text,
  rxa_jszl_dwmc text,
  rxa_jszl_ff text,
  rxa_jszl_rq datetime,
  sfbz text,
  sffs text,
  sfjgid varchar(64),
  sfjgmc text,
  sfqk text,
  sfr text,
  sfrid varchar(64),
  sfrq datetime,
  xcsfrq datetime,
  zt tinyint unsigned
);

create table lasc_fn.sj_lasc_zz (
  yhid varchar(64),
  zzid varchar(64),
  bqzd text,
  djid varchar(64),
  dwid varchar(64),
  grid varchar(64),
  js tinyint(1),
  js_ksid varchar(64),
  js_ksmc text,
  js_rq datetime,
  js_ryid varchar(64),
  js_sm text,
  js_status text,
  js_ys text,
  last_modified datetime,
  zjdwid varchar(64),
  zjdwmc text,
  zjksid varchar(64),
  zjksmc text,
  zjlxdh text,
  zjlxr text,
  zjlxrid varchar(64),
  zjr text,
  zjrid varchar(64),
  zjrq datetime,
  zjys text,
  zjysid varchar(64),
  zrdwid varchar(64),
  zrdwmc text,
  zt tinyint unsigned
);

create table lasc_fn.sj_photo_img (
  yhid varchar(64),
  imgid varchar(64),
  dwid varchar(64),
  dyb text,
  dybid varchar(64),
  httpurl text,
  imgbase text,
  last_modified datetime,
  zt tinyint unsigned
);

create table lasc_fn.sj_sign_img (
  yhid varchar(64),
  signid varchar(64),
  cjr text,
  dyb text,
  dybid varchar(64),
  fwdm text,
  grid varchar(64),
  last_modified datetime,
  txsm text,
  url text,
  zt tinyint unsigned
);
-- 操作员权限：操作员对表（bm）的操作（czfs：browse/add/edit/delete/permit/total）
create table lasc_dm.dm_xtgl_czyqx (
  czyid varchar(64),
  bm varchar(64),
  czfs varchar(64)
);

-- 人员权限代码（如 09013 接收转介提醒）
create table lasc_dm.dm_xtgl_ryqx (
  yhid varchar(64),
  ryid varchar(64),
  qxdm varchar(64)
);

-- 系统设置：dwid 为空是用户级设置
create table lasc_dm.dm_xtgl_xtsz (
  yhid varchar(64),
  dwid varchar(64),
  csdm varchar(64),
  csmc text,
  csz text
);

-- 操作日志
create table lasc_fn.rz_czrz (
  yhid varchar(64),
  rzid varchar(64),
  bm varchar(64),
  czfs varchar(64),
  czms text,
  nr longtext,
  czyid varchar(64),
  czy text,
  dwid varchar(64),
  czsj datetime
);

-- 异常日志
create table lasc_fn.rz_exception (
  yhid varchar(64),
  ff text,
  nr longtext,
  czyid varchar(64),
  dwid varchar(64),
  czsj datetime
);

-- 地区任务数与地区名称
create view lasc_dm.vw_xtgl_lasc_rws_mx as
select mx.*, dq.dqmc
from lasc_dm.dm_xtgl_lasc_rws_mx mx
left join lasc_dm.dm_xtgl_xzdq dq on dq.yhid = mx.yhid and dq.dqid = mx.dqid;

-- T-SQL 的 convert(bit, x)（替身改写为此函数，结果读出为 bool）
create function lasc_fn.convert_bit(v int) returns tinyint(1) deterministic return v <> 0;

-- ==== 登记（sj_lasc_scdj 登记、团体、告知书、病史、就诊记录） ====

-- 筛查团体：dqid 取团体中第一位登记者的归属地址（设置 21203：hkdz 户口地址，否则现住地址），没有登记时取建团单位的地区
create view lasc_fn.vw_lasc_group as
select g.*, coalesce((select case when (select x.csz from lasc_dm.dm_xtgl_xtsz x where x.yhid = g.yhid and x.csdm = '21203'
          and (x.dwid = g.dwid or x.dwid = '') order by x.dwid desc limit 1) = 'hkdz' then p.hkdz_dqid else p.jtzz_dqid end
        from lasc_fn.sj_lasc_scdj s
        join lasc_fn.sj_fybj_grxx p on p.yhid = s.yhid and p.grid = s.grid and p.zt = 0
        where s.groupid = g.groupid and s.zt = 0 order by s.djrq limit 1), d.dqid) as dqid
from lasc_fn.sj_lasc_group g
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = g.yhid and d.dwid = g.dwid
where g.zt = 0;

-- 登记的最近一次随访（每个登记一行，没有随访时随访列为空），供 vw_lasc_scdj 连接
create view lasc_fn.vw_lasc_scdj_sf as
select s.yhid, s.djid, f.sfid, f.sfrq, f.sfjgid, f.sfjgmc, f.rxa_jszl, f.gja_jszl
from lasc_fn.sj_lasc_scdj s
left join lasc_fn.sj_lasc_sfdj f on f.yhid = s.yhid and f.sfid = (select x.sfid from lasc_fn.sj_lasc_sfdj x
    where x.yhid = s.yhid and x.djid = s.djid and x.zt = 0 order by x.sfrq desc, x.sfid desc limit 1)
where s.zt = 0;

-- 筛查登记：登记 + 个人信息 + 团体 + 挂号扩展 + 最近一次随访；dqid 为登记机构地区，nl 为登记时周岁
create view lasc_fn.vw_lasc_scdj as
select s.*, p.xm, p.sfz_hm, p.sfz_lx, p.csrq, p.mz, p.gj, p.whcd, p.hjfl, p.jtzz, p.jtzz_dqid, p.hkdz, p.hkdz_dqid,
  timestampdiff(year, p.csrq, s.djrq) as nl, g.groupname, g.groupType, d.dqid, e.patientid, e.ghid, e.ghrq,
  sf.sfid, sf.sfrq, sf.sfjgid, sf.sfjgmc, sf.rxa_jszl, sf.gja_jszl
from lasc_fn.sj_lasc_scdj s
join lasc_fn.sj_fybj_grxx p on p.yhid = s.yhid and p.grid = s.grid and p.zt = 0
left join lasc_fn.sj_lasc_group g on g.yhid = s.yhid and g.groupid = s.groupid
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = s.yhid and d.dwid = s.djjgid
left join lasc_fn.sj_lasc_scdj_extend e on e.yhid = s.yhid and e.djid = s.djid and e.zt = 0
left join lasc_fn.vw_lasc_scdj_sf sf on sf.yhid = s.yhid and sf.djid = s.djid
where s.zt = 0;

-- 待登记的筛查对象：每人一行，带最近一次登记（djid 为空即从未登记），last_scrq 为最近一次筛查日期，nl 为当前周岁
create view lasc_fn.vw_lasc_scdj_ddj as
select p.yhid, p.grid, p.xm, p.sfz_hm, p.csrq, p.lxdh, p.jtzz, p.jtzz_dqid, p.hkdz, p.hkdz_dqid, d.dqid,
  timestampdiff(year, p.csrq, now()) as nl, s.djid, s.djrq, s.scbh, s.lasc_rq as last_scrq
from lasc_fn.sj_fybj_grxx p
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = p.yhid and d.dwid = p.dwid
left join lasc_fn.sj_lasc_scdj s on s.yhid = p.yhid and s.grid = p.grid and s.zt = 0
  and s.djid = (select x.djid from lasc_fn.sj_lasc_scdj x where x.yhid = p.yhid and x.grid = p.grid and x.zt = 0 order by x.djrq desc limit 1)
where p.zt = 0;

-- 两癌筛查打印：lasc_zjk 转介卡（_id 为转介 zzid 或登记 djid，取最近一次转介），lasc_gja_hpv_gzs HPV 检查告知书，其余为登记信息
delimiter //
create procedure lasc_fn.proc_lasc_print(in _t varchar(64), in _id varchar(64))
begin
  if _t = 'lasc_zjk' then
    select z.*, v.scbh, v.xm, v.sfz_hm, v.csrq, v.nl, v.lxdh, v.jtzz, v.hkdz
    from lasc_fn.sj_lasc_zz z join lasc_fn.vw_lasc_scdj v on v.yhid = z.yhid and v.djid = z.djid
    where z.zt = 0 and (z.zzid = _id or z.djid = _id) order by z.zjrq desc limit 1;
  elseif _t = 'lasc_gja_hpv_gzs' then
    select v.djid, v.grid, v.scbh, v.xm, v.sfz_hm, v.csrq, v.nl, v.lxdh, v.jtzz, v.lasc_sm, v.djrq,
      h.jcdh, h.jcrq, h.jcdwmc
    from lasc_fn.vw_lasc_scdj v left join lasc_fn.sj_lasc_gja_hpv h on h.yhid = v.yhid and h.djid = v.djid and h.zt = 0
    where v.djid = _id;
  else
    select * from lasc_fn.vw_lasc_scdj where djid = _id;
  end if;
end //
delimiter ;

-- HIS 替身的挂号病人（BzInterFace.BZ_IO_PatienList 查询）
create table lasc_fn.his_patient (
  patientid varchar(64),
  registerid varchar(64),
  number varchar(64),
  name varchar(64),
  xh varchar(16),
  contactid varchar(64),
  birtday datetime,
  phonenumber varchar(64),
  registertime datetime,
  doctorname varchar(64),
  departmentsname varchar(64)
);

-- ==== 登记 end ====

-- ==== 筛查结果（宫颈癌、乳腺癌、标本、LIS 回写） ====

-- 标本编号：图片取该标本类型检查表（HPV、TCT、病理）挂在登记上的第一张图片
create view lasc_fn.vw_lasc_gja_bbjl as
select b.*, p.httpurl as ImgagesUrl, p.httpurl is not null as GetImages
from lasc_fn.sj_lasc_gja_bbjl b
left join lasc_fn.sj_photo_img p on p.imgid = (select i.imgid from lasc_fn.sj_photo_img i
        where i.yhid = b.yhid and i.dybid = b.djid and i.zt = 0
        and i.dyb = case b.bblx when 'HPV' then 'sj_lasc_gja_hpv' when 'TCT' then 'sj_lasc_gja_gjxb' else 'sj_lasc_gja_blzd' end
        order by i.last_modified limit 1)
where b.zt = 0;

-- 登记（djid）的就诊记录在本单位（dwid）的白带检验结果，按时间先后（后面的覆盖前面的）
delimiter //
create procedure lasc_fn.proc_lasc_fkjc_lisresult(in p_yhid varchar(64), in p_dwid varchar(64), in p_djid varchar(64))
begin
  select mx.xmmc, mx.jg
  from lasc_fn.sj_fybj_jzjl j
  join lasc_fn.sj_fybj_yzjl_hyjcmx mx on mx.yhid = j.yhid and mx.jzid = j.jzid and mx.zt = 0
  where j.yhid = p_yhid and j.daid = p_djid and j.dyb = 'sj_lasc_scdj' and j.zt = 0 and mx.dwid = p_dwid
  order by j.jzrq, mx.last_modified;
end //
delimiter ;

-- 消息平台替身自己的表：lascMessageSend 要发送的消息
create table lasc_fn.ifs_message (
  xxid int auto_increment primary key,
  yhid varchar(64),
  djid varchar(64),
  sjhm varchar(64),
  xxnr text,
  fssj datetime
);

-- ==== 筛查结果 end ====

-- ==== 转介与随访 ====

-- 转介记录：转介单加个人信息与登记信息；dqid 为转介单位所在地区（转介地址）
create view lasc_fn.vw_lasc_zz as
select zz.*, p.xm, p.sfz_hm, p.csrq, p.lxdh, p.hkdz, p.hkdz_dqid, p.jtzz, p.jtzz_dqid,
  s.scbh, s.sclx, s.djrq, s.lasc_rq, s.lasc_process, d.dqid
from lasc_fn.sj_lasc_zz zz
left join lasc_fn.sj_fybj_grxx p on p.yhid = zz.yhid and p.grid = zz.grid and p.zt = 0
left join lasc_fn.sj_lasc_scdj s on s.yhid = zz.yhid and s.djid = zz.djid and s.zt = 0
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = zz.yhid and d.dwid = zz.zjdwid
where zz.zt = 0;

-- ==== 转介与随访 end ====

-- ==== 统计 ====

-- 统计用登记基础数据：取自 vw_lasc_scdj，筛查标志空值为 0（各统计视图、过程在此之上）
create view lasc_fn.vw_lasc_tj_scdj as
select yhid, djid, grid, scbh, xm, sfz_hm, csrq, nl, lxdh,
  jtzz, jtzz_dqid, hkdz, hkdz_dqid, djjgid, djjgmc, djr, djrq, sclx, rylx, groupid, groupname,
  ifnull(lasc_gja, 0) as lasc_gja, ifnull(lasc_rxa, 0) as lasc_rxa, ifnull(lasc_gja_finish, 0) as lasc_gja_finish,
  ifnull(lasc_rxa_finish, 0) as lasc_rxa_finish, ifnull(lasc, 0) as lasc, lasc_process, lasc_rq, lasc_scdwid, lasc_scdwmc
from lasc_fn.vw_lasc_scdj;

-- 宫颈癌筛查台账：dqid 为登记机构所在地区
create view lasc_fn.vw_lasc_gja_djtz as
select row_number() over (order by b.djrq, b.scbh) as xh, b.*, d.dqid,
  fk.lczd, fk.jcrq as fkjc_jcrq, hpv.hpv_jg, hpv.hpv_lx, hpv.hpv_fx, hpv.jc_next, hpv.jcrq as hpv_jcrq,
  xb.qcfs, xb.bsfj, xb.tbs, xb.bgrq as gjxb_bgrq, rs.via, rs.vili, rs.jcrq as rsgc_jcrq,
  ydj.jsjc, ydj.jcjg, ydj.zdjg, ydj.zzbl, ydj.jcrq as ydj_jcrq, bl.blzd, bl.zdrq as blzd_zdrq, zd.zdjl, zd.zdrq
from lasc_fn.vw_lasc_tj_scdj b
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = b.yhid and d.dwid = b.djjgid
left join lasc_fn.sj_lasc_gja_fkjc fk on fk.yhid = b.yhid and fk.djid = b.djid and fk.zt = 0
left join lasc_fn.sj_lasc_gja_hpv hpv on hpv.yhid = b.yhid and hpv.djid = b.djid and hpv.zt = 0
left join lasc_fn.sj_lasc_gja_gjxb xb on xb.yhid = b.yhid and xb.djid = b.djid and xb.zt = 0
left join lasc_fn.sj_lasc_gja_rsgc rs on rs.yhid = b.yhid and rs.djid = b.djid and rs.zt = 0
left join lasc_fn.sj_lasc_gja_ydj ydj on ydj.yhid = b.yhid and ydj.djid = b.djid and ydj.zt = 0
left join lasc_fn.sj_lasc_gja_blzd bl on bl.yhid = b.yhid and bl.djid = b.djid and bl.zt = 0
left join lasc_fn.sj_lasc_gja_zdjl zd on zd.yhid = b.yhid and zd.djid = b.djid and zd.zt = 0
where b.lasc_gja = 1;

-- 乳腺癌筛查台账
create view lasc_fn.vw_lasc_rxa_sctz as
select row_number() over (order by b.djrq, b.scbh) as xh, b.*, d.dqid,
  cz.cbzd, cz.jc_next, cz.jcrq as rxcz_jcrq, cc.l_zkms_fj, cc.r_zkms_fj, cc.jcjg, cc.clyj as rxcc_clyj, cc.jcrq as rxcc_jcrq,
  mb.l_fl, mb.r_fl, mb.clyj as rxmb_clyj, mb.bgrq as rxmb_bgrq, zd.zdjl, zd.bljc, zd.ctnm_fq, zd.ptnm_fq, zd.zlqk, zd.zdrq
from lasc_fn.vw_lasc_tj_scdj b
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = b.yhid and d.dwid = b.djjgid
left join lasc_fn.sj_lasc_rxa_rxcz cz on cz.yhid = b.yhid and cz.djid = b.djid and cz.zt = 0
left join lasc_fn.sj_lasc_rxa_rxcc cc on cc.yhid = b.yhid and cc.djid = b.djid and cc.zt = 0
left join lasc_fn.sj_lasc_rxa_rxmb mb on mb.yhid = b.yhid and mb.djid = b.djid and mb.zt = 0
left join lasc_fn.sj_lasc_rxa_zdjl zd on zd.yhid = b.yhid and zd.djid = b.djid and zd.zt = 0
where b.lasc_rxa = 1;

-- 宫颈癌随访统计：每份登记一行，带最近一次随访；dqid 为随访机构所在地区
-- （lascSftz 的 gjgxxbab 条件按 l_fl/r_fl 过滤，此二列取乳腺钼靶分类）
create view lasc_fn.vw_lasc_gja_sftz as
select row_number() over (order by b.djrq, b.scbh) as xh, b.*, d.dqid, bs.jws_gja_sc,
  hpv.hpv_jg, hpv.jc_next, xb.qcfs, xb.bsfj, xb.tbs, mb.l_fl, mb.r_fl, rs.via, rs.vili,
  ydj.jsjc, ydj.jcjg, ydj.zdjg, ydj.zzbl, bl.blzd, zd.zdjl,
  sf.sfid, sf.sfrq, sf.sfjgid, sf.sfjgmc, sf.sfr, sf.sffs, sf.sfqk, sf.gja_jszl, sf.gja_jszl_ff, sf.gja_jszl_dwmc, sf.xcsfrq
from lasc_fn.vw_lasc_tj_scdj b
left join lasc_fn.vw_lasc_scdj_sf l on l.yhid = b.yhid and l.djid = b.djid
left join lasc_fn.sj_lasc_sfdj sf on sf.yhid = b.yhid and sf.sfid = l.sfid
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = b.yhid and d.dwid = sf.sfjgid
left join lasc_fn.sj_lasc_bsxw bs on bs.yhid = b.yhid and bs.djid = b.djid and bs.zt = 0
left join lasc_fn.sj_lasc_gja_hpv hpv on hpv.yhid = b.yhid and hpv.djid = b.djid and hpv.zt = 0
left join lasc_fn.sj_lasc_gja_gjxb xb on xb.yhid = b.yhid and xb.djid = b.djid and xb.zt = 0
left join lasc_fn.sj_lasc_rxa_rxmb mb on mb.yhid = b.yhid and mb.djid = b.djid and mb.zt = 0
left join lasc_fn.sj_lasc_gja_rsgc rs on rs.yhid = b.yhid and rs.djid = b.djid and rs.zt = 0
left join lasc_fn.sj_lasc_gja_ydj ydj on ydj.yhid = b.yhid and ydj.djid = b.djid and ydj.zt = 0
left join lasc_fn.sj_lasc_gja_blzd bl on bl.yhid = b.yhid and bl.djid = b.djid and bl.zt = 0
left join lasc_fn.sj_lasc_gja_zdjl zd on zd.yhid = b.yhid and zd.djid = b.djid and zd.zt = 0
where b.lasc_gja = 1;

-- 乳腺癌随访统计：每份登记一行，带最近一次随访；rxcc_fj 为彩超左/右分级，clyj 取钼靶（无则彩超）处理意见
create view lasc_fn.vw_lasc_rxa_sftz as
select row_number() over (order by b.djrq, b.scbh) as xh, b.*, d.dqid, bs.jws_rxa_sc,
  if(cc.djid is null, null, concat_ws('/', cc.l_zkms_fj, cc.r_zkms_fj)) as rxcc_fj, cc.l_zkms_fj, cc.r_zkms_fj,
  mb.l_fl, mb.r_fl, coalesce(mb.clyj, cc.clyj) as clyj, zd.zdjl, zd.bljc, zd.ctnm, zd.ptnm, zd.ctnm_fq, zd.ptnm_fq,
  sf.sfid, sf.sfrq, sf.sfjgid, sf.sfjgmc, sf.sfr, sf.sffs, sf.sfqk, sf.rxa_jszl, sf.rxa_jszl_ff, sf.rxa_jszl_dwmc, sf.xcsfrq
from lasc_fn.vw_lasc_tj_scdj b
left join lasc_fn.vw_lasc_scdj_sf l on l.yhid = b.yhid and l.djid = b.djid
left join lasc_fn.sj_lasc_sfdj sf on sf.yhid = b.yhid and sf.sfid = l.sfid
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = b.yhid and d.dwid = sf.sfjgid
left join lasc_fn.sj_lasc_bsxw bs on bs.yhid = b.yhid and bs.djid = b.djid and bs.zt = 0
left join lasc_fn.sj_lasc_rxa_rxcc cc on cc.yhid = b.yhid and cc.djid = b.djid and cc.zt = 0
left join lasc_fn.sj_lasc_rxa_rxmb mb on mb.yhid = b.yhid and mb.djid = b.djid and mb.zt = 0
left join lasc_fn.sj_lasc_rxa_zdjl zd on zd.yhid = b.yhid and zd.djid = b.djid and zd.zt = 0
where b.lasc_rxa = 1;

-- 筛查完成情况：每份登记一行，各项检查已做为 1，异常（需进一步检查）为 1
create view lasc_fn.vw_lasc_scqk as
select row_number() over (order by b.djrq, b.scbh) as xh, b.*, d.dqid, if(b.lasc_rq is null, 0, 1) as sc,
  if(fk.djid is null, 0, 1) as fkjc,
  if(hpv.djid is null, 0, 1) as hpv, if(hpv.hpv_jg like '阳性%', 1, 0) as hpv_yx,
  if(xb.djid is null, 0, 1) as gjxb, if(xb.tbs <> '未见上皮内病变细胞和恶性细胞' or xb.bsfj not in ('I级', 'IIA级'), 1, 0) as gjxb_yc,
  if(rs.djid is null, 0, 1) as rsgc, if(rs.via = '异常或可疑癌(有白色反应)' or rs.vili = '异常或可疑癌(未被碘染色)', 1, 0) as rsgc_yc,
  if(ydj.djid is null, 0, 1) as ydj, if(ydj.zdjg <> '未见异常', 1, 0) as ydj_yc,
  if(bl.djid is null, 0, 1) as blzd, if(bl.blzd not in ('未见异常', '炎症'), 1, 0) as blzd_yc,
  if(gzd.djid is null, 0, 1) as gja_zdjl,
  if(cz.djid is null, 0, 1) as rxcz,
  if(cc.djid is null, 0, 1) as rxcc, if(cc.l_zkms_fj in ('4级', '5级') or cc.r_zkms_fj in ('4级', '5级'), 1, 0) as rxcc_yc,
  if(mb.djid is null, 0, 1) as rxmb, if(mb.l_fl in ('4类', '5类') or mb.r_fl in ('4类', '5类'), 1, 0) as rxmb_yc,
  if(rzd.djid is null, 0, 1) as rxa_zdjl, if(rzd.zdjl not like '%未见异常%', 1, 0) as rxa_zdjl_yc,
  if(exists (select 1 from lasc_fn.sj_lasc_sfdj x where x.yhid = b.yhid and x.djid = b.djid and x.zt = 0), 1, 0) as sf
from lasc_fn.vw_lasc_tj_scdj b
left join lasc_dm.dm_xtgl_dwdm d on d.yhid = b.yhid and d.dwid = b.djjgid
left join lasc_fn.sj_lasc_gja_fkjc fk on fk.yhid = b.yhid and fk.djid = b.djid and fk.zt = 0
left join lasc_fn.sj_lasc_gja_hpv hpv on hpv.yhid = b.yhid and hpv.djid = b.djid and hpv.zt = 0
left join lasc_fn.sj_lasc_gja_gjxb xb on xb.yhid = b.yhid and xb.djid = b.djid and xb.zt = 0
left join lasc_fn.sj_lasc_gja_rsgc rs on rs.yhid = b.yhid and rs.djid = b.djid and rs.zt = 0
left join lasc_fn.sj_lasc_gja_ydj ydj on ydj.yhid = b.yhid and ydj.djid = b.djid and ydj.zt = 0
left join lasc_fn.sj_lasc_gja_blzd bl on bl.yhid = b.yhid and bl.djid = b.djid and bl.zt = 0
left join lasc_fn.sj_lasc_gja_zdjl gzd on gzd.yhid = b.yhid and gzd.djid = b.djid and gzd.zt = 0
left join lasc_fn.sj_lasc_rxa_rxcz cz on cz.yhid = b.yhid and cz.djid = b.djid and cz.zt = 0
left join lasc_fn.sj_lasc_rxa_rxcc cc on cc.yhid = b.yhid and cc.djid = b.djid and cc.zt = 0
left join lasc_fn.sj_lasc_rxa_rxmb mb on mb.yhid = b.yhid and mb.djid = b.djid and mb.zt = 0
left join lasc_fn.sj_lasc_rxa_zdjl rzd on rzd.yhid = b.yhid and rzd.djid = b.djid and rzd.zt = 0;

-- 地区编码去掉末尾的零级（同 JString.ShorDqid；统计过程的操作员地区未经缩短）
create function lasc_fn.short_dqid(p_dqid varchar(64)) returns varchar(64) deterministic
  return case when length(p_dqid) <> 6 then p_dqid
    when right(p_dqid, 4) = '0000' then left(p_dqid, 2) when right(p_dqid, 2) = '00' then left(p_dqid, 4) else p_dqid end;

delimiter //

-- 统计分析：筛查完成情况按 tjlb 分组计数（dq 现住地区，dw 筛查单位，group 团体）
-- type：gja 宫颈癌登记，rxa 乳腺癌登记，其他为全部；state：1 已完成，0 未完成，其他为全部
-- 范围：筛查日期（未筛查取登记日期）在 RQ1..RQ2（含当天），筛查单位（未筛查取登记机构），现住地区，团体名称
create procedure lasc_fn.proc_lasc_tjfx(p_yhid varchar(64), p_dqid varchar(64), p_dwid varchar(64), p_rq1 varchar(32), p_rq2 varchar(32),
  p_type varchar(32), p_tjlb varchar(32), p_groupname varchar(200), p_state varchar(32))
begin
  declare v_dq varchar(64) default lasc_fn.short_dqid(p_dqid);
  select case p_tjlb when 'dw' then q.lasc_scdwid when 'group' then q.groupid else q.jtzz_dqid end as tjid,
    case p_tjlb when 'dw' then max(q.lasc_scdwmc) when 'group' then max(q.groupname) else max(dq.dqmc) end as tjmc,
    count(*) as djrs, sum(q.sc) as scrs,
    sum(case p_type when 'gja' then q.lasc_gja_finish when 'rxa' then q.lasc_rxa_finish else q.lasc end) as wcrs,
    sum(q.fkjc) as fkjc, sum(q.hpv) as hpv, sum(q.hpv_yx) as hpv_yx, sum(q.gjxb) as gjxb, sum(q.gjxb_yc) as gjxb_yc,
    sum(q.rsgc) as rsgc, sum(q.rsgc_yc) as rsgc_yc, sum(q.ydj) as ydj, sum(q.ydj_yc) as ydj_yc,
    sum(q.blzd) as blzd, sum(q.blzd_yc) as blzd_yc, sum(q.gja_zdjl) as gja_zdjl,
    sum(q.rxcz) as rxcz, sum(q.rxcc) as rxcc, sum(q.rxcc_yc) as rxcc_yc, sum(q.rxmb) as rxmb, sum(q.rxmb_yc) as rxmb_yc,
    sum(q.rxa_zdjl) as rxa_zdjl, sum(q.rxa_zdjl_yc) as rxa_zdjl_yc, sum(q.sf) as sf
  from lasc_fn.vw_lasc_scqk q
  left join lasc_dm.dm_xtgl_xzdq dq on dq.yhid = q.yhid and dq.dqid = q.jtzz_dqid
  where q.yhid = p_yhid and q.jtzz_dqid like concat(v_dq, '%')
    and (p_dwid = '' or ifnull(q.lasc_scdwid, q.djjgid) = p_dwid)
    and (p_groupname = '' or q.groupname like concat('%', p_groupname, '%'))
    and ifnull(q.lasc_rq, q.djrq) >= p_rq1 and ifnull(q.lasc_rq, q.djrq) < date_add(p_rq2, interval 1 day)
    and (p_type not in ('gja', 'rxa') or (p_type = 'gja' and q.lasc_gja = 1) or (p_type = 'rxa' and q.lasc_rxa = 1))
    and (p_state not in ('0', '1') or (case p_type when 'gja' then q.lasc_gja_finish when 'rxa' then q.lasc_rxa_finish else q.lasc end) = p_state)
  group by tjid
  order by tjid;
end //

-- 统计分析明细：统计范围同 proc_lasc_tjfx，tjlb 为计数列名，列出该数所计的人
create procedure lasc_fn.proc_lasc_tjfx_grxx(p_yhid varchar(64), p_dqid varchar(64), p_dwid varchar(64), p_rq1 varchar(32), p_rq2 varchar(32),
  p_type varchar(32), p_tjlb varchar(32), p_groupname varchar(200))
begin
  declare v_dq varchar(64) default lasc_fn.short_dqid(p_dqid);
  select q.* from lasc_fn.vw_lasc_scqk q
  where q.yhid = p_yhid and q.jtzz_dqid like concat(v_dq, '%')
    and (p_dwid = '' or ifnull(q.lasc_scdwid, q.djjgid) = p_dwid)
    and (p_groupname = '' or q.groupname like concat('%', p_groupname, '%'))
    and ifnull(q.lasc_rq, q.djrq) >= p_rq1 and ifnull(q.lasc_rq, q.djrq) < date_add(p_rq2, interval 1 day)
    and (p_type not in ('gja', 'rxa') or (p_type = 'gja' and q.lasc_gja = 1) or (p_type = 'rxa' and q.lasc_rxa = 1))
    and 1 = case p_tjlb when 'djrs' then 1 when 'scrs' then q.sc
      when 'wcrs' then (case p_type when 'gja' then q.lasc_gja_finish when 'rxa' then q.lasc_rxa_finish else q.lasc end)
      when 'fkjc' then q.fkjc when 'hpv' then q.hpv when 'hpv_yx' then q.hpv_yx when 'gjxb' then q.gjxb when 'gjxb_yc' then q.gjxb_yc
      when 'rsgc' then q.rsgc when 'rsgc_yc' then q.rsgc_yc when 'ydj' then q.ydj when 'ydj_yc' then q.ydj_yc
      when 'blzd' then q.blzd when 'blzd_yc' then q.blzd_yc when 'gja_zdjl' then q.gja_zdjl
      when 'rxcz' then q.rxcz when 'rxcc' then q.rxcc when 'rxcc_yc' then q.rxcc_yc when 'rxmb' then q.rxmb when 'rxmb_yc' then q.rxmb_yc
      when 'rxa_zdjl' then q.rxa_zdjl when 'rxa_zdjl_yc' then q.rxa_zdjl_yc when 'sf' then q.sf else 0 end
  order by q.xh;
end //

-- 门诊中心首页（dqid 为操作员辖区前缀，RQ2 已加一天，ryid 为操作员人员）
-- datatatol：登记数、乳腺癌/宫颈癌待完成数（登记日期）；linechart：按筛查月份的阳性数与各结果人数；
-- tzxxdata：给操作员的提醒（type tips）与其他通知；其他：待完成的登记名单
create procedure lasc_fn.proc_lasc_mzzx(p_type varchar(32), p_dqid varchar(64), p_rq1 varchar(32), p_rq2 varchar(32), p_ryid varchar(64))
begin
  if p_type = 'datatatol' then
    select count(*) as djwc, ifnull(sum(if(b.lasc_rxa = 1 and b.lasc_rxa_finish = 0, 1, 0)), 0) as rxa_dwc,
      ifnull(sum(if(b.lasc_gja = 1 and b.lasc_gja_finish = 0, 1, 0)), 0) as gja_dwc
    from lasc_fn.vw_lasc_tj_scdj b
    where b.jtzz_dqid like concat(p_dqid, '%') and (p_rq1 = '' or b.djrq >= p_rq1) and (p_rq2 = '' or b.djrq < p_rq2);
  elseif p_type = 'linechart' then
    select month(min(b.lasc_rq)) as yf, count(*) as sczs,
      sum(if(cc.l_zkms_fj in ('4级', '5级') or cc.r_zkms_fj in ('4级', '5级') or mb.l_fl in ('4类', '5类') or mb.r_fl in ('4类', '5类'), 1, 0)) as rxa_yxs,
      sum(if(hpv.hpv_jg like '阳性%', 1, 0)) as hpv_yxs,
      sum(if(xb.tbs <> '未见上皮内病变细胞和恶性细胞', 1, 0)) as tct_yxs,
      sum(if(rs.via = '异常或可疑癌(有白色反应)' or rs.vili = '异常或可疑癌(未被碘染色)', 1, 0)) as rsgc_yx,
      sum(if(bl.blzd not in ('未见异常', '炎症'), 1, 0)) as blzd_yxs,
      sum(if(rzd.zdjl like '%未见异常%', 1, 0)) as rxa_zcs,
      sum(if(rzd.zdjl like '%乳腺增生%', 1, 0)) as rxa_rxzs,
      sum(if(rzd.zdjl like '%乳腺纤维腺瘤%', 1, 0)) as rxa_rxxwxl,
      sum(if(rzd.zdjl like '%乳腺炎%', 1, 0)) as rxa_rxy,
      sum(if(rzd.zdjl like '%乳腺导管内乳头状瘤%', 1, 0)) as rxa_rxdgnrtzl,
      sum(if(rzd.zdjl like '%其他乳腺疾病%', 1, 0)) as rxa_qtrxjb,
      sum(if(rzd.zdjl like '%导管不典型增生%', 1, 0)) as rxa_dgbdxzs,
      sum(if(rzd.zdjl like '%小叶不典型增生%', 1, 0)) as rxa_xybdxzs,
      sum(if(rzd.zdjl like '%小叶原位癌%', 1, 0)) as rxa_xyywa,
      sum(if(rzd.zdjl like '%导管原位癌%', 1, 0)) as rxa_dgywa,
      sum(if(rzd.zdjl like '%浸润性导管癌%', 1, 0)) as rxa_jrxdga,
      sum(if(rzd.zdjl like '%浸润性小叶癌%', 1, 0)) as rxa_jrxxya,
      sum(if(rzd.zdjl like '%其他类型癌%', 1, 0)) as rxa_qtlxa,
      sum(if(hpv.hpv_jg like '阴性%', 1, 0)) as hpv_yinxs,
      sum(if(hpv.hpv_jg like '阳性%' and ifnull(hpv.hpv_fx, '') = '', 1, 0)) as hpv_wfxs,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%16%', 1, 0)) as hpv_yax_16s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%18%', 1, 0)) as hpv_yax_18s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%31%', 1, 0)) as hpv_yax_31s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%33%', 1, 0)) as hpv_yax_33s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%35%', 1, 0)) as hpv_yax_35s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%45%', 1, 0)) as hpv_yax_45s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%52%', 1, 0)) as hpv_yax_52s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%58%', 1, 0)) as hpv_yax_58s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%59%', 1, 0)) as hpv_yax_59s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%68%', 1, 0)) as hpv_yax_68s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%73%', 1, 0)) as hpv_yax_73s,
      sum(if(hpv.hpv_jg like '阳性%' and hpv.hpv_fx like '%82%', 1, 0)) as hpv_yax_82s,
      sum(if(xb.tbs like '%未见上皮内病变细胞和恶性细胞%', 1, 0)) as tct_zcs,
      sum(if(xb.tbs like '%ASC-US%', 1, 0)) as tct_ascuss,
      sum(if(xb.tbs like '%ASC-H%', 1, 0)) as tct_aschs,
      sum(if(xb.tbs like '%LSIL%', 1, 0)) as tct_lsils,
      sum(if(xb.tbs like '%HSIL%', 1, 0)) as tct_hsils,
      sum(if(xb.tbs like '%SCC%', 1, 0)) as tct_sccs,
      sum(if(xb.tbs like '%AGC%', 1, 0)) as tct_agcs,
      sum(if(xb.tbs like '%不典型宫颈管腺细胞倾向癌变%', 1, 0)) as tct_abs,
      sum(if(xb.tbs like '%宫颈管原位癌%', 1, 0)) as tct_gjgywas,
      sum(if(xb.tbs like '%腺癌%', 1, 0)) as tct_xas
    from lasc_fn.vw_lasc_tj_scdj b
    left join lasc_fn.sj_lasc_gja_hpv hpv on hpv.yhid = b.yhid and hpv.djid = b.djid and hpv.zt = 0
    left join lasc_fn.sj_lasc_gja_gjxb xb on xb.yhid = b.yhid and xb.djid = b.djid and xb.zt = 0
    left join lasc_fn.sj_lasc_gja_rsgc rs on rs.yhid = b.yhid and rs.djid = b.djid and rs.zt = 0
    left join lasc_fn.sj_lasc_gja_blzd bl on bl.yhid = b.yhid and bl.djid = b.djid and bl.zt = 0
    left join lasc_fn.sj_lasc_rxa_rxcc cc on cc.yhid = b.yhid and cc.djid = b.djid and cc.zt = 0
    left join lasc_fn.sj_lasc_rxa_rxmb mb on mb.yhid = b.yhid and mb.djid = b.djid and mb.zt = 0
    left join lasc_fn.sj_lasc_rxa_zdjl rzd on rzd.yhid = b.yhid and rzd.djid = b.djid and rzd.zt = 0
    where b.lasc_rq is not null and b.jtzz_dqid like concat(p_dqid, '%')
      and (p_rq1 = '' or b.lasc_rq >= p_rq1) and (p_rq2 = '' or b.lasc_rq < p_rq2)
    group by date_format(b.lasc_rq, '%Y%m')
    order by date_format(b.lasc_rq, '%Y%m');
  elseif p_type = 'tzxxdata' then
    -- 两癌消息表尚未建立，消息取 tips 以外的通知
    select * from lasc_fn.sj_fybj_tzxx where jsrid = p_ryid and type = 'tips' and zt = 0 order by fsrq desc;
    select * from lasc_fn.sj_fybj_tzxx where jsrid = p_ryid and ifnull(type, '') <> 'tips' and zt = 0 order by fsrq desc;
  else
    select b.* from lasc_fn.vw_lasc_tj_scdj b
    where b.lasc = 0 and b.jtzz_dqid like concat(p_dqid, '%') and (p_rq1 = '' or b.djrq >= p_rq1) and (p_rq2 = '' or b.djrq < p_rq2)
    order by b.djrq;
  end if;
end //

delimiter ;

-- ==== 统计 end ====

-- ==== 检验申请单 ====

-- 申请单模板项目
create table lasc_dm.dm_xtgl_fybj_sqdmx (
  yhid varchar(64),
  mxid varchar(64),
  bbzl text,
  last_modified datetime,
  sqdid varchar(64),
  xh int,
  xmdm text,
  xmmc text,
  zt tinyint unsigned
);

-- 申请单明细（tmh 为分组标本的条码）
create table lasc_fn.sj_fybj_sqdmx (
  yhid varchar(64),
  mxid varchar(64),
  bbzl varchar(64),
  dwid varchar(64),
  last_modified datetime,
  sqdh varchar(64),
  tmh varchar(64),
  xh int,
  xmdm text,
  xmmc text,
  zt tinyint unsigned
);

-- HIS/LIS 替身：条码（BZ_IO_BARCODECREATE 写入）
create table lasc_fn.his_lis_tm (
  yhid varchar(64),
  tmh varchar(64),
  sqdh varchar(64),
  daid varchar(64),
  sex text,
  mkid varchar(64),
  ksid varchar(64),
  sqdmc text,
  sqddm text,
  sqrq datetime,
  bbzl text,
  xmmc text,
  cjsj datetime
);

-- HIS/LIS 替身：LIS 的检验结果（外部数据，BZ_IO_LOADLISTDATA 按申请单号读取）
create table lasc_fn.his_lis_jg (
  sqdh varchar(64),
  ywsx varchar(64),
  xmmc text,
  jg text,
  dw text
);

-- ==== 检验申请单 end ====
