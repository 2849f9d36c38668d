// 医院 HIS/LIS 接口的替身：真正的 HIS/LIS 在此无法得到。
// 挂号病人、条码和检验结果放在替身自己的小表里（见 sql/schema.sql 的 his_* 表）。
using System;
using System.Collections.Generic;
using System.Data;
using db;
using JDBGeneral;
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
            throw new NotImplementedException();
        }

        /// <summary>
        /// 读取申请单的检验结果
        /// </summary>
        public JObject BZ_IO_LOADLISTDATA(loginCzy czy, string sqdh)
        {
            throw new NotImplementedException();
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
