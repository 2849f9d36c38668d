/*
 * Attribute that ties a model class to its table name and the key columns listed after the name;
 * since keys is params, the list may be empty.
 */
using System;

namespace db
{
    /// <summary>
    /// 模型对应的数据表及主键（yhid 之外）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DbTable : Attribute
    {
        public string Name { get; private set; }
        public string[] Keys { get; private set; }

        public DbTable(string name, params string[] keys)
        {
            Name = name;
            Keys = keys;
        }
    }
}
