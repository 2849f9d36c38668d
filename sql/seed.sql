-- 两癌筛查初始数据：系统设置、行政区划、单位、科室、人员、操作员与权限、数据字典、检验申请单模板

insert into lasc_dm.dm_xtgl_xtsz (yhid,dwid,csdm,csmc,csz) values
  ('1001','','109005','顶级行政级别','4'),
  ('1001','','21201','筛查最小年龄','35'),
  ('1001','','21202','筛查最大年龄','60'),
  ('1001','','21203','归属地址类型(jtzz/hkdz)','jtzz'),
  ('1001','','21205','归属行政级别','5'),
  ('1001','','21206','告知书地区级别','4'),
  ('1001','','21207','筛查间隔年份','1'),
  ('1001','','21208','乳腺彩超自动编号','False'),
  ('1001','','21209','乳腺钼靶自动编号','False'),
  ('1001','','21210','HPV自动编号','False'),
  ('1001','','21211','宫颈细胞自动编号','False'),
  ('1001','','21212','结果修改天数','2'),
  ('1001','','21215','启用分组标本','False'),
  ('1001','','21216','启用挂号对接','False');

insert into lasc_dm.dm_xtgl_xzdq (yhid,dqid,sjdqid,dqmc,xzjb,sheng,shi,xian,xiang,cun,arrdqid,zt,last_modified) values
  ('1001','440000','','广东省',2,'广东省','','','','','440000',0,now()),
  ('1001','440100','440000','广州市',3,'广东省','广州市','','','','440000,440100',0,now()),
  ('1001','440106','440100','天河区',4,'广东省','广州市','天河区','','','440000,440100,440106',0,now()),
  ('1001','440106001','440106','五山街道',5,'广东省','广州市','天河区','五山街道','','440000,440100,440106,440106001',0,now()),
  ('1001','440106001001','440106001','华工社区',6,'广东省','广州市','天河区','五山街道','华工社区','440000,440100,440106,440106001,440106001001',0,now()),
  ('1001','440106001002','440106001','茶山社区',6,'广东省','广州市','天河区','五山街道','茶山社区','440000,440100,440106,440106001,440106001002',0,now()),
  ('1001','440106002','440106','石牌街道',5,'广东省','广州市','天河区','石牌街道','','440000,440100,440106,440106002',0,now()),
  ('1001','440106002001','440106002','石牌村',6,'广东省','广州市','天河区','石牌街道','石牌村','440000,440100,440106,440106002,440106002001',0,now());

insert into lasc_dm.dm_xtgl_dwdm (yhid,dwid,mc,lxdh,dqid,xzjb,zt,last_modified) values
  ('1001','dw001','天河区妇幼保健院','020-80000001','440106',4,0,now()),
  ('1001','dw002','五山街道社区卫生服务中心','020-80000002','440106001',5,0,now());

insert into lasc_dm.dm_xtgl_dwdm_bmks (yhid,ksid,dwid,mc,zt,last_modified) values
  ('1001','ks001','dw001','妇女保健科',0,now()),
  ('1001','ks002','dw002','妇保门诊',0,now());

insert into lasc_dm.dm_xtgl_rydm (yhid,ryid,dwid,xm,lxdh,zt,last_modified) values
  ('1001','ry001','dw001','张敏','13800000001',0,now()),
  ('1001','ry002','dw002','李芳','13800000002',0,now()),
  ('1001','ry003','dw001','王丽','13800000003',0,now());

insert into lasc_dm.dm_xtgl_ryqx (yhid,ryid,qxdm) values
  ('1001','ry001','09013'),
  ('1001','ry002','09013');

-- czy001：区妇幼保健院操作员，拥有全部筛查权限；czy002：社区卫生服务中心操作员（转介的接收方）；czy003：只能浏览
insert into lasc_dm.dm_xtgl_czy (yhid,czyid,ryid,xm,dwid,dwmc,ksid,ksmc,dqid,czyjb) values
  ('1001','czy001','ry001','张敏','dw001','天河区妇幼保健院','ks001','妇女保健科','440106',4),
  ('1001','czy002','ry002','李芳','dw002','五山街道社区卫生服务中心','ks002','妇保门诊','440106001',5),
  ('1001','czy003','ry003','王丽','dw001','天河区妇幼保健院','ks001','妇女保健科','440106',4);

insert into lasc_dm.dm_xtgl_czyqx (czyid,bm,czfs) values
  ('czy001','sj_lasc_gja','browse'),
  ('czy001','sj_lasc_gja','add'),
  ('czy001','sj_lasc_gja','edit'),
  ('czy001','sj_lasc_gja','delete'),
  ('czy001','sj_lasc_gja','permit'),
  ('czy001','sj_lasc_gja','total'),
  ('czy001','sj_lasc_rxa','browse'),
  ('czy001','sj_lasc_rxa','add'),
  ('czy001','sj_lasc_rxa','edit'),
  ('czy001','sj_lasc_rxa','delete'),
  ('czy001','sj_lasc_rxa','permit'),
  ('czy001','sj_lasc_rxa','total'),
  ('czy001','sj_lasc_scdj','browse'),
  ('czy001','sj_lasc_scdj','add'),
  ('czy001','sj_lasc_scdj','edit'),
  ('czy001','sj_lasc_scdj','delete'),
  ('czy001','sj_lasc_scdj','permit'),
  ('czy001','sj_lasc_scdj','total'),
  ('czy001','sj_lasc_bsxw','browse'),
  ('czy001','sj_lasc_bsxw','add'),
  ('czy001','sj_lasc_bsxw','edit'),
  ('czy001','sj_lasc_bsxw','delete'),
  ('czy001','sj_lasc_bsxw','permit'),
  ('czy001','sj_lasc_bsxw','total'),
  ('czy001','sj_lasc_zz','browse'),
  ('czy001','sj_lasc_zz','add'),
  ('czy001','sj_lasc_zz','edit'),
  ('czy001','sj_lasc_zz','delete'),
  ('czy001','sj_lasc_zz','permit'),
  ('czy001','sj_lasc_zz','total'),
  ('czy001','sj_lasc_sfdj','browse'),
  ('czy001','sj_lasc_sfdj','add'),
  ('czy001','sj_lasc_sfdj','edit'),
  ('czy001','sj_lasc_sfdj','delete'),
  ('czy001','sj_lasc_sfdj','permit'),
  ('czy001','sj_lasc_sfdj','total'),
  ('czy001','dm_xtgl_lasc_rws','browse'),
  ('czy001','dm_xtgl_lasc_rws','add'),
  ('czy001','dm_xtgl_lasc_rws','edit'),
  ('czy001','dm_xtgl_lasc_rws','delete'),
  ('czy001','dm_xtgl_lasc_rws','permit'),
  ('czy001','dm_xtgl_lasc_rws','total'),
  ('czy002','sj_lasc_gja','browse'),
  ('czy002','sj_lasc_gja','add'),
  ('czy002','sj_lasc_gja','edit'),
  ('czy002','sj_lasc_gja','delete'),
  ('czy002','sj_lasc_gja','permit'),
  ('czy002','sj_lasc_gja','total'),
  ('czy002','sj_lasc_rxa','browse'),
  ('czy002','sj_lasc_rxa','add'),
  ('czy002','sj_lasc_rxa','edit'),
  ('czy002','sj_lasc_rxa','delete'),
  ('czy002','sj_lasc_rxa','permit'),
  ('czy002','sj_lasc_rxa','total'),
  ('czy002','sj_lasc_scdj','browse'),
  ('czy002','sj_lasc_scdj','add'),
  ('czy002','sj_lasc_scdj','edit'),
  ('czy002','sj_lasc_scdj','delete'),
  ('czy002','sj_lasc_scdj','permit'),
  ('czy002','sj_lasc_scdj','total'),
  ('czy002','sj_lasc_bsxw','browse'),
  ('czy002','sj_lasc_bsxw','add'),
  ('czy002','sj_lasc_bsxw','edit'),
  ('czy002','sj_lasc_bsxw','delete'),
  ('czy002','sj_lasc_bsxw','permit'),
  ('czy002','sj_lasc_bsxw','total'),
  ('czy002','sj_lasc_zz','browse'),
  ('czy002','sj_lasc_zz','add'),
  ('czy002','sj_lasc_zz','edit'),
  ('czy002','sj_lasc_zz','delete'),
  ('czy002','sj_lasc_zz','permit'),
  ('czy002','sj_lasc_zz','total'),
  ('czy002','sj_lasc_sfdj','browse'),
  ('czy002','sj_lasc_sfdj','add'),
  ('czy002','sj_lasc_sfdj','edit'),
  ('czy002','sj_lasc_sfdj','delete'),
  ('czy002','sj_lasc_sfdj','permit'),
  ('czy002','sj_lasc_sfdj','total'),
  ('czy002','dm_xtgl_lasc_rws','browse'),
  ('czy002','dm_xtgl_lasc_rws','add'),
  ('czy002','dm_xtgl_lasc_rws','edit'),
  ('czy002','dm_xtgl_lasc_rws','delete'),
  ('czy002','dm_xtgl_lasc_rws','permit'),
  ('czy002','dm_xtgl_lasc_rws','total'),
  ('czy003','sj_lasc_gja','browse'),
  ('czy003','sj_lasc_rxa','browse'),
  ('czy003','sj_lasc_scdj','browse'),
  ('czy003','sj_lasc_bsxw','browse'),
  ('czy003','sj_lasc_zz','browse'),
  ('czy003','sj_lasc_sfdj','browse'),
  ('czy003','dm_xtgl_lasc_rws','browse');

-- 标本类型
insert into lasc_dm.dm_xtgl_sjzdxm (yhid,zdlbid,xmid,mc,xh,zt,last_modified) values
  ('1001','2120122','212012201','HPV',1,0,now()),
  ('1001','2120122','212012202','TCT',2,0,now()),
  ('1001','2120122','212012203','病理',3,0,now());

-- 检验申请单模板
insert into lasc_dm.dm_xtgl_fybj_sqd (yhid,sqdid,dwid,mkid,ksid,sqdmc,sqddm,bz,zt,last_modified) values
  ('1001','sqd001','dw001','212','ks001','两癌筛查检验申请单','LASC01','两癌检验',0,now());
insert into lasc_dm.dm_xtgl_fybj_sqdmx (yhid,mxid,sqdid,xmdm,xmmc,bbzl,xh,zt,last_modified) values
  ('1001','sqdmx001','sqd001','HPV','HPV检测','宫颈脱落细胞',1,0,now()),
  ('1001','sqdmx002','sqd001','TCT','宫颈液基薄层细胞学检查','宫颈脱落细胞',2,0,now()),
  ('1001','sqdmx003','sqd001','BDCG','白带常规','阴道分泌物',3,0,now());
