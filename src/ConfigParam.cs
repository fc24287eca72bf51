using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using ConfigParam;
using Maintenance;

namespace ConfigParam
{
    public struct CCfgParam { }
    internal struct ScrubRules { }

    /// <summary>
    /// The managed table behind a CCfgParam block, reached through the GCHandle in the block's
    /// slot at +4: the config's own level, practice and insurance, and for each tag its raw value
    /// and the level ("s", "i" or "c") of the row the value came from.
    /// </summary>
    internal class CfgTable
    {
        public string level = "s";
        public string practice = "";
        public string ins = "";
        public Dictionary<string, string[]> values = new Dictionary<string, string[]>();

        public CfgTable copy()
        {
            CfgTable table = new CfgTable();
            table.level = level;
            table.practice = practice;
            table.ins = ins;
            foreach (KeyValuePair<string, string[]> value in values)
            {
                table.values[value.Key] = (string[])value.Value.Clone();
            }
            return table;
        }
    }
}

internal partial class Module1
{
    /// <summary>
    /// The table of the block; a block whose slot is still 0 gets an empty system-level table.
    /// </summary>
    internal static unsafe CfgTable GetCfgTable(CCfgParam* cfg)
    {
        int* slot = (int*)((byte*)cfg + 4);
        if (*slot == 0)
        {
            *slot = (int)GCHandle.ToIntPtr(GCHandle.Alloc(new CfgTable()));
        }
        return (CfgTable)GCHandle.FromIntPtr(new System.IntPtr(*slot)).Target;
    }

    /// <summary>
    /// The raw value of the tag, "" when it is unset.
    /// </summary>
    internal static unsafe string GetConfigValue(CCfgParam* cfg, string tag)
    {
        string[] value;
        return GetCfgTable(cfg).values.TryGetValue(tag, out value) ? value[0] : "";
    }

    /// <summary>
    /// The level of the row the tag's value came from; the config's own level when it is unset.
    /// </summary>
    internal static unsafe string GetConfigScopeFromName(CCfgParam* cfg, string tag)
    {
        string[] value;
        return GetCfgTable(cfg).values.TryGetValue(tag, out value) ? value[1] : GetCfgTable(cfg).level;
    }

    /// <summary>
    /// The level being edited.
    /// </summary>
    internal static unsafe string GetConfigType(CCfgParam* cfg)
    {
        return GetCfgTable(cfg).level;
    }

    /// <summary>
    /// Stores the value with the config's own level as its scope.
    /// </summary>
    internal static unsafe void SetConfigValue(CCfgParam* cfg, string tag, string value)
    {
        CfgTable table = GetCfgTable(cfg);
        table.values[tag] = new string[] { value ?? "", table.level };
    }

    /// <summary>
    /// A full copy: the two blocks do not share a table afterwards.
    /// </summary>
    internal static unsafe void CopyCfgParam(CCfgParam* dst, CCfgParam* src)
    {
        SetCfgTable(dst, GetCfgTable(src).copy());
    }

    private static unsafe void SetCfgTable(CCfgParam* cfg, CfgTable table)
    {
        GetCfgTable(cfg);
        GCHandle handle = GCHandle.FromIntPtr(new System.IntPtr(*(int*)((byte*)cfg + 4)));
        handle.Target = table;
    }

    /// <summary>
    /// Valid when every tag that Tag marks required has a value.
    /// </summary>
    internal static unsafe bool IsCfgParamValid(CCfgParam* cfg)
    {
        foreach (Tag tag in Tag.tags)
        {
            if (tag.isRequired() && GetConfigValue(cfg, tag.getName()) == "")
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Loads the config of a level from the ConfigValues rows of its chain: system ("s"), the
    /// insurance ("i") and the practice config ("c"). A row of an upper level overrides one of a
    /// lower level; rows below the config's own level are not part of it.
    /// </summary>
    internal static unsafe void LoadCfgParam(CCfgParam* cfg, string level, string practice, string ins)
    {
        CfgTable table = new CfgTable();
        table.level = level;
        table.practice = practice;
        table.ins = ins;
        CmSQLHandler cmsql = CmSQLHandler.getHandler();
        cmsql.connect();
        try
        {
            SqlDataAdapter sqlAdapt = new SqlDataAdapter();
            sqlAdapt.SelectCommand = new SqlCommand("SELECT configLevel, tag, value FROM ConfigValues " +
                    "WHERE configLevel = 's' OR (configLevel = 'i' AND ins = @ins) " +
                    "OR (configLevel = 'c' AND practice = @practice AND ins = @ins)", cmsql.getConnection());
            sqlAdapt.SelectCommand.Parameters.AddWithValue("@ins", ins);
            sqlAdapt.SelectCommand.Parameters.AddWithValue("@practice", practice);
            DataSet ds = new DataSet("userdata");
            sqlAdapt.Fill(ds);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                string rowLevel = row[0].ToString().Trim();
                string tag = row[1].ToString().Trim();
                string[] current;
                if (LevelRank(rowLevel) < LevelRank(level))
                {
                    continue;
                }
                if (!table.values.TryGetValue(tag, out current) || LevelRank(current[1]) < LevelRank(rowLevel))
                {
                    table.values[tag] = new string[] { row[2].ToString(), rowLevel };
                }
            }
        }
        finally
        {
            cmsql.disconnect();
        }
        SetCfgTable(cfg, table);
    }

    /// <summary>
    /// System is the upper level, then insurance, then the practice config.
    /// </summary>
    private static int LevelRank(string level)
    {
        return level == "s" ? 3 : level == "i" ? 2 : 1;
    }

    /// <summary>
    /// Writes the values whose scope is the config's own level, replacing that level's rows.
    /// </summary>
    internal static unsafe void SaveCfgParam(CCfgParam* cfg)
    {
        CfgTable table = GetCfgTable(cfg);
        CmSQLHandler cmsql = CmSQLHandler.getHandler();
        cmsql.connect();
        try
        {
            SqlCommand delete = new SqlCommand("DELETE FROM ConfigValues WHERE configLevel = @level " +
                    "AND practice = @practice AND ins = @ins", cmsql.getConnection());
            delete.Parameters.AddWithValue("@level", table.level);
            delete.Parameters.AddWithValue("@practice", table.practice);
            delete.Parameters.AddWithValue("@ins", table.ins);
            delete.ExecuteNonQuery();
            foreach (KeyValuePair<string, string[]> value in table.values)
            {
                if (value.Value[1] != table.level || value.Value[0] == "")
                {
                    continue;
                }
                SqlCommand insert = new SqlCommand("INSERT INTO ConfigValues (configLevel, practice, ins, tag, value) " +
                        "VALUES (@level, @practice, @ins, @tag, @value)", cmsql.getConnection());
                insert.Parameters.AddWithValue("@level", table.level);
                insert.Parameters.AddWithValue("@practice", table.practice);
                insert.Parameters.AddWithValue("@ins", table.ins);
                insert.Parameters.AddWithValue("@tag", value.Key);
                insert.Parameters.AddWithValue("@value", value.Value[0]);
                insert.ExecuteNonQuery();
            }
        }
        finally
        {
            cmsql.disconnect();
        }
    }
}
