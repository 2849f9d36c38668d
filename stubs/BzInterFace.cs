// 医院 HIS/LIS 接口的替身：真正的 HIS/LIS 在此无法得到。
// 挂号病人、条码和检验结果放在替身自己的小表里（见 sql/schema.sql 的 his_* 表）。
using System;
using System.Collections.Generic;
using db;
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
            throw new NotImplementedException();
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
