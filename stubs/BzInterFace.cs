// 医院 HIS/LIS 接口的替身：真正的 HIS/LIS 在此无法得到。
// 挂号病人、条码和检验结果放在替身自己的小表里（见 sql/schema.sql 的 his_* 表）。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using db;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json.Linq;

namespace AppInterFace
{
    public class BzInterFace
    {
        /// <summary>
        /// 按条件查询挂号病人
        /// </summary>
        public static List<I_Patiens> BZ_IO_PatienList(loginCzy czy, JArray conditions)
        {
            //条件：卡号、挂号时间段、医生、科室、姓名，值为空的条件不用
            string[,] fields = { { "Number", "number=@Number" }, { "RegisterTime1", "registertime>=@RegisterTime1" }, { "RegisterTime2", "registertime<=@RegisterTime2" },
                { "DoctorName", "doctorname=@DoctorName" }, { "DepartmentsName", "departmentsname=@DepartmentsName" }, { "Name", "name like concat('%',@Name,'%')" } };
            CommandInfo cmd = new CommandInfo(string.Empty);
            string where = string.Empty;
            foreach (JObject c in conditions)
            {
                string value = Convert.ToString(c["paramevalue"]);
                for (int i = 0; i < fields.GetLength(0); i++)
                {
                    if (fields[i, 0] == Convert.ToString(c["paramename"]) && !string.IsNullOrEmpty(value))
                    {
                        where += " and " + fields[i, 1];
                        cmd.Parameters["@" + fields[i, 0]] = value;
                    }
                }
            }
            cmd.CommandText = "select * from " + DbHelper._FN + ".dbo.his_patient where 1=1" + where + " order by registertime";

            List<I_Patiens> list = new List<I_Patiens>();
            foreach (DataRow row in DbHelper.Query(cmd).Tables[0].Rows)
            {
                DateTime csrq = row["birtday"] == DBNull.Value ? DateTime.Now : Convert.ToDateTime(row["birtday"]);
                int age = DateTime.Now.Year - csrq.Year - (DateTime.Now < csrq.AddYears(DateTime.Now.Year - csrq.Year) ? 1 : 0);
                list.Add(new I_Patiens
                {
                    PatientID = Convert.ToString(row["patientid"]),
                    RegisterId = Convert.ToString(row["registerid"]),
                    Number = Convert.ToString(row["number"]),
                    Name = Convert.ToString(row["name"]),
                    Age = age,
                    No = Convert.ToString(row["xh"]),
                    ContactID = Convert.ToString(row["contactid"]),
                    BirtDay = row["birtday"] == DBNull.Value ? "" : csrq.ToString("yyyy-MM-dd"),
                    PhoneNumber = Convert.ToString(row["phonenumber"])
                });
            }
            return list;
        }

        /// <summary>
        /// 生成申请单条码
        /// </summary>
        public static void BZ_IO_BARCODECREATE(loginCzy czy, string mkid, string ksid, string daid, string sex, string blank, string sqdh, string sqdmc, string sqddm, string sqrq, JArray mxList)
        {
            // 同一标本种类的项目合用一个条码
            Dictionary<string, string> groups = new Dictionary<string, string>();
            foreach (JToken mx in mxList)
            {
                string bbzl = (string)mx["bbzl"] ?? string.Empty;
                groups[bbzl] = groups.ContainsKey(bbzl) ? groups[bbzl] + "," + (string)mx["xmmc"] : (string)mx["xmmc"];
            }
            ArrayList list = new ArrayList();
            foreach (KeyValuePair<string, string> g in groups)
            {
                string tmh = JImportData.GetTableid(string.Empty);
                CommandInfo cmd = new CommandInfo("insert into " + DbHelper._FN + ".dbo.his_lis_tm (yhid,tmh,sqdh,daid,sex,mkid,ksid,sqdmc,sqddm,sqrq,bbzl,xmmc,cjsj) values (@yhid,@tmh,@sqdh,@daid,@sex,@mkid,@ksid,@sqdmc,@sqddm,@sqrq,@bbzl,@xmmc,@cjsj)");
                cmd.Parameters.Add("@yhid", czy.yhid);
                cmd.Parameters.Add("@tmh", tmh);
                cmd.Parameters.Add("@sqdh", sqdh);
                cmd.Parameters.Add("@daid", daid);
                cmd.Parameters.Add("@sex", sex);
                cmd.Parameters.Add("@mkid", mkid);
                cmd.Parameters.Add("@ksid", ksid);
                cmd.Parameters.Add("@sqdmc", sqdmc);
                cmd.Parameters.Add("@sqddm", sqddm);
                cmd.Parameters.Add("@sqrq", Convert.ToDateTime(sqrq));
                cmd.Parameters.Add("@bbzl", g.Key);
                cmd.Parameters.Add("@xmmc", g.Value);
                cmd.Parameters.Add("@cjsj", DateTime.Now);
                list.Add(cmd);
                // 条码缓存到申请单明细，打印时直接读取
                CommandInfo up = new CommandInfo("update " + DbHelper._FN + ".dbo.sj_fybj_sqdmx set tmh=@tmh where yhid=@yhid and sqdh=@sqdh and bbzl=@bbzl and zt=0");
                up.Parameters.Add("@tmh", tmh);
                up.Parameters.Add("@yhid", czy.yhid);
                up.Parameters.Add("@sqdh", sqdh);
                up.Parameters.Add("@bbzl", g.Key);
                list.Add(up);
            }
            DbHelper.ExecuteSqlTran(list);
        }

        /// <summary>
        /// 读取申请单的检验结果
        /// </summary>
        public JObject BZ_IO_LOADLISTDATA(loginCzy czy, string sqdh)
        {
            CommandInfo cmd = new CommandInfo("select ywsx,xmmc,jg,dw from " + DbHelper._FN + ".dbo.his_lis_jg where sqdh=@sqdh");
            cmd.Parameters.Add("@sqdh", sqdh);
            DataTable dt = DbHelper.Query(cmd).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return JObject.Parse(JString.CallBackCode(StatusCode._400, "LIS中没有该申请单的检验结果", "data", ""));
            }

            // 检验结果写入申请单所属登记的就诊记录
            sj_fybj_sqd sqd = dbll.bSjfybjsqd.GetModel(czy.yhid, sqdh);
            db.sj_lasc_scdj scdj = dbll.ScreeningRegistrationService.GetModel(czy.yhid, sqd.dybid);
            ArrayList list = new ArrayList();
            bool isAdd = false;
            LisResultRecord jzjl = new AppYcf.sj_fybj_jzjl(null, czy).jzjlSaveByLasc(scdj, czy.xm, czy.ryid, ref isAdd);
            if (isAdd)
            {
                list.Add(dbll.bSjfybjjzjl.AddSql(jzjl));
                list.Add(dbll.bRzsjfybjjzjl.WrieteRzSql(jzjl, czy, "add", "两癌筛查新建就诊记录"));//日志记录
            }
            foreach (DataRow row in dt.Rows)
            {
                // 同一项目重新读取时作废原结果
                CommandInfo del = new CommandInfo("update " + DbHelper._FN + ".dbo.sj_fybj_yzjl_hyjcmx set zt=1, last_modified=@last_modified where yhid=@yhid and jzid=@jzid and ywsx=@ywsx and zt=0");
                del.Parameters.Add("@last_modified", DateTime.Now);
                del.Parameters.Add("@yhid", jzjl.yhid);
                del.Parameters.Add("@jzid", jzjl.jzid);
                del.Parameters.Add("@ywsx", row["ywsx"].ToString());
                list.Add(del);

                LisResultDetail mx = new LisResultDetail();
                mx.yhid = jzjl.yhid;
                mx.mxid = JImportData.GetTableid(czy.dwid);
                mx.jzid = jzjl.jzid;
                mx.dwid = jzjl.dwid;
                mx.ywsx = row["ywsx"].ToString();
                mx.xmmc = row["xmmc"].ToString();
                mx.jg = row["jg"].ToString();
                mx.dw = row["dw"].ToString();
                mx.zt = 0;
                mx.last_modified = DateTime.Now;
                list.Add(dbll.bSjfybjyzjlhyjcmx.AddSql(mx));
            }
            DbHelper.ExecuteSqlTran(list);

            return JObject.Parse(JString.CallBackCode(StatusCode._200, "检验结果读取成功", "data", ""));
        }
    }

    /// <summary>
    /// HIS 挂号病人
    /// </summary>
    public class I_Patiens
    {
        public string PatientID { get; set; }
        public string RegisterId { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public int Age { get; set; }
        public string No { get; set; }
        public string ContactID { get; set; }
        public string BirtDay { get; set; }
        public string PhoneNumber { get; set; }
    }
}
