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
  xm text,
  key ix_dm_xtgl_czy (yhid,czyid)
);

create table lasc_dm.dm_xtgl_dwdm (
  yhid varchar(64),
  dwid varchar(64),
  dqid varchar(64),
  last_modified datetime,
  lxdh text,
  mc text,
  xzjb int,
  zt tinyint unsigned,
  key ix_dm_xtgl_dwdm (yhid,dwid)
);

create table lasc_dm.dm_xtgl_dwdm_bmks (
  yhid varchar(64),
  ksid varchar(64),
  dwid varchar(64),
  last_modified datetime,
  mc text,
  zt tinyint unsigned,
  key ix_dm_xtgl_dwdm_bmks (yhid,ksid,dwid)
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
  zt tinyint unsigned,
  key ix_dm_xtgl_fybj_sqd (yhid,sqdid)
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
  zt tinyint unsigned,
  key ix_dm_xtgl_lasc_rws (yhid,rwid)
);

create table lasc_dm.dm_xtgl_lasc_rws_mx (
  yhid varchar(64),
  rwid varchar(64),
  dqid varchar(64),
  rws int,
  wcs int,
  zt tinyint unsigned,
  last_modified datetime,
  key ix_dm_xtgl_lasc_rws_mx (yhid,rwid,dqid)
);

create table lasc_dm.dm_xtgl_rydm (
  yhid varchar(64),
  ryid varchar(64),
  dwid varchar(64),
  last_modified datetime,
  lxdh text,
  xm text,
  zt tinyint unsigned,
  key ix_dm_xtgl_rydm (yhid,ryid)
);

create table lasc_dm.dm_xtgl_sjzdxm (
  yhid varchar(64),
  xmid varchar(64),
  last_modified datetime,
  mc text,
  xh int,
  zdlbid varchar(64),
  zt tinyint unsigned,
  key ix_dm_xtgl_sjzdxm (yhid,xmid)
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
  zt tinyint unsigned,
  key ix_dm_xtgl_xzdq (yhid,dqid)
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
  zt tinyint unsigned,
  key ix_sj_fybj_grxx (yhid,grid)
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
  zt tinyint unsigned,
  key ix_sj_fybj_jzjl (yhid,jzid)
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
  zt tinyint unsigned,
  key ix_sj_fybj_sqd (yhid,sqdh)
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
  zt tinyint unsigned,
  key ix_sj_fybj_tzxx (yhid,tzid)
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
  zt tinyint unsigned,
  key ix_sj_fybj_yzjl_hyjcmx (yhid,mxid)
);

create table lasc_fn.sj_fybj_yzjl_yxjc (
  yhid varchar(64),
  yxid varchar(64),
  dwid varchar(64),
  jzid varchar(64),
  last_modified datetime,
  yxjl text,
  yxlr text,
  zt tinyint unsigned,
  key ix_sj_fybj_yzjl_yxjc (yhid,yxid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_bsxw (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_gja_bbjl (yhid,djid,bblx,bbbh)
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
  zt tinyint unsigned,
  key ix_sj_lasc_gja_blzd (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_gja_fkjc (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_gja_gjxb (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_gja_hpv (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_gja_rsgc (yhid,djid)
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
  zzbl text,
  key ix_sj_lasc_gja_ydj (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_gja_zdjl (yhid,djid)
);

create table lasc_fn.sj_lasc_group (
  yhid varchar(64),
  groupid varchar(64),
  dwid varchar(64),
  groupType text,
  groupname text,
  last_modified datetime,
  nf int,
  zt tinyint unsigned,
  key ix_sj_lasc_group (yhid,groupid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_rxa_rxcc (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_rxa_rxcz (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_rxa_rxmb (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_rxa_zdjl (yhid,djid)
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
  zy_mx text,
  key ix_sj_lasc_scdj (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_scdj_extend (yhid,djid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_sfdj (yhid,sfid)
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
  zt tinyint unsigned,
  key ix_sj_lasc_zz (yhid,zzid)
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
  zt tinyint unsigned,
  key ix_sj_photo_img (yhid,imgid)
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
  zt tinyint unsigned,
  key ix_sj_sign_img (yhid,signid)
);
-- 操作员权限：操作员对表（bm）的操作（czfs：browse/add/edit/delete/permit/total）
create table lasc_dm.dm_xtgl_czyqx (
  czyid varchar(64),
  bm varchar(64),
  czfs varchar(64),
  key ix_dm_xtgl_czyqx (czyid,bm,czfs)
);

-- 人员权限代码（如 09013 接收转介提醒）
create table lasc_dm.dm_xtgl_ryqx (
  yhid varchar(64),
  ryid varchar(64),
  qxdm varchar(64),
  key ix_dm_xtgl_ryqx (yhid,ryid)
);

-- 系统设置：dwid 为空是用户级设置
create table lasc_dm.dm_xtgl_xtsz (
  yhid varchar(64),
  dwid varchar(64),
  csdm varchar(64),
  csmc text,
  csz text,
  key ix_dm_xtgl_xtsz (yhid,csdm)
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
  czsj datetime,
  key ix_rz_czrz (yhid,bm)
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
  departmentsname varchar(64),
  key ix_his_patient (registertime)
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
  zt tinyint unsigned,
  key ix_dm_xtgl_fybj_sqdmx (yhid,sqdid)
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
  zt tinyint unsigned,
  key ix_sj_fybj_sqdmx (yhid,sqdh)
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
  cjsj datetime,
  key ix_his_lis_tm (sqdh)
);

-- HIS/LIS 替身：LIS 的检验结果（外部数据，BZ_IO_LOADLISTDATA 按申请单号读取）
create table lasc_fn.his_lis_jg (
  sqdh varchar(64),
  ywsx varchar(64),
  xmmc text,
  jg text,
  dw text,
  key ix_his_lis_jg (sqdh)
);

-- ==== 检验申请单 end ====
