/*
 * Stores phone directory entries in a local SQLite table through sqlite-net and queries them for
 * listing and search screens. The Telephone class maps each public property to a column of the
 * Telephone table. TelephoneDatabase opens its connection from the platform ISQLite service and
 * ensures the table exists before any query runs. FillTelephone returns one summary row per
 * distinct value of a chosen column. FillTelephoneByValue then returns the full rows for one of
 * those values. Bulk loading uses InsertQuery, and Delete empties the table.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;
using Xamarin.Essentials;

namespace GardeRel
{
    /// <summary>
    /// All fields are plain strings; no primary key is declared, so sqlite-net adds rows without
    /// identity and duplicates are allowed.
    /// </summary>
    public class Telephone
    {
        public string Department
        {
            get;
            set;
        }
        public string Mobile
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public string PhoneOffice
        {
            get;
            set;
        }
        public string PhoneResi
        {
            get;
            set;
        }
        public string SubDepartment
        {
            get;
            set;
        }
        public string Extra1
        {
            get;
            set;
        }
        public string Extra2
        {
            get;
            set;
        }
        public string Extra3
        {
            get;
            set;
        }
        public string Extra4
        {
            get;
            set;
        }
        public string Extra5
        {
            get;
            set;
        }
        public string Extra6
        {
            get;
            set;
        }
        public string Extra7
        {
            get;
            set;
        }
    }
    public class TelephoneDatabase
    {
        SQLite.SQLiteConnection conn;
        /// <summary>
        /// The connection comes from a platform implementation of ISQLite, so the constructor fails
        /// if none is registered; CreateTable creates the table or adds columns for new properties.
        /// </summary>
        public TelephoneDatabase()
        {
            conn = DependencyService.Get<ISQLite>().GetConnection();
            conn.CreateTable<Telephone>();
        }

        /// <summary>
        /// Runs caller-supplied SQL as is; selected columns map to Telephone properties by name.
        /// </summary>
        public IEnumerable<Telephone> GetTelephone(string Querryhere)
        {
            return conn.Query<Telephone>(Querryhere).ToList();
        }
        /// <summary>
        /// Results are limited to rows whose HFID matches the stored "HFID" preference.
        /// </summary>
        public IEnumerable<Telephone> CheckTelephone(string DeviceAbbr_, string Mfg_Code, string Item_Code_, string SR_NO, string YearMonth)
        {
            return conn.Query<Telephone>("select * from Telephone where DeviceAbbr = ? and manufacturing = ? and itemCode = ? and srNO = ? and ManfacturedMonthYear = ? and  HFID = ?", DeviceAbbr_, Mfg_Code, Item_Code_, SR_NO, YearMonth, Preferences.Get("HFID", "")).ToList();
        }

        public IEnumerable<Telephone> GetHealthFacilityPendingSync()
        {
            return conn.Query<Telephone>("Select * from Telephone where ifnull(Current_Status,'') = 'S' and  HFID = ?", Preferences.Get("HFID", "")).ToList();
        }
        /// <summary>
        /// Groups rows by the column named in byvalue, which is inserted into the SQL text, so it
        /// must be a real column name. Extra6 gets the group value plus its row count. For example,
        /// three rows with Department "Sales" give "Sales - (3)". Name, Extra2 and Department come
        /// from one row of each group as SQLite picks it. If the filtered query throws, the catch
        /// reruns it without the search text.
        /// </summary>
        public IEnumerable<Telephone> FillTelephone(string byvalue, string texthere = "")
        {
            string pattern = "%" + texthere + "%";
            try
            {
                return conn.Query<Telephone>("Select name,Extra2,Department,(" + byvalue + " || ' - (' || count(*) || ')')Extra6 from Telephone where name like ? or Extra2 like ? or Department like ?  or Mobile like ? or PhoneOffice like ? or PhoneResi like ? or SubDepartment like ? group by " + byvalue + " order by " + byvalue, pattern, pattern, pattern, pattern, pattern, pattern, pattern).ToList();
            }
            catch
            {
                return conn.Query<Telephone>("Select name,Extra2,Department,(" + byvalue + " || ' - (' || count(*) || ')')Extra6 from Telephone group by " + byvalue + " order by " + byvalue).ToList();
            }
        }

        /// <summary>
        /// Picks the matching column from byValue: "name" matches Name, "Department" matches
        /// Department, and any other value matches Extra2. A null field on the passed Telephone is
        /// matched as "". The ifnull(...,'1') terms make null fields sort as the string '1'. Each
        /// catch repeats the query without the text filter.
        /// </summary>
        public IEnumerable<Telephone> FillTelephoneByValue(Telephone telephone, string byValue, string texthere = "")
        {
            List<Telephone> tele = new List<Telephone>();
            string pattern = "%" + texthere + "%";
            if (byValue == "name")
            {
                try
                {
                    tele = conn.Query<Telephone>("Select * from Telephone where Name  = ? and ( name like ? or Extra2 like ? or Department like ?  or Mobile like ? or PhoneOffice like ? or PhoneResi like ? or SubDepartment like ?) order by ifnull(name,'1'),ifnull(Department,'1'),ifnull(Extra2,'1'),ifnull(SubDepartment,'1')", telephone.Name ?? "", pattern, pattern, pattern, pattern, pattern, pattern, pattern);
                }
                catch
                {
                    tele = conn.Query<Telephone>("Select * from Telephone where Name  = ?  order by ifnull(name,'1'),ifnull(Department,'1'),ifnull(Extra2,'1'),ifnull(SubDepartment,'1')", telephone.Name ?? "");
                }
            }
            else if (byValue == "Department")
            {
                try
                {
                    tele = conn.Query<Telephone>("Select * from Telephone where Department  = ? and ( name like ? or Extra2 like ? or Department like ?  or Mobile like ? or PhoneOffice like ? or PhoneResi like ? or SubDepartment like ?) order by ifnull(Extra2,'1'),ifnull(name,'1'),ifnull(SubDepartment,'1')", telephone.Department ?? "", pattern, pattern, pattern, pattern, pattern, pattern, pattern);
                }
                catch
                {
                    tele = conn.Query<Telephone>("Select * from Telephone where Department  = ? order by ifnull(Extra2,'1'),ifnull(name,'1'),ifnull(SubDepartment,'1')", telephone.Department ?? "");
                }
            }
            else
            {
                try
                {
                    tele = conn.Query<Telephone>("Select * from Telephone where Extra2  = ? and ( name like ? or Extra2 like ? or Department like ?  or Mobile like ? or PhoneOffice like ? or PhoneResi like ? or SubDepartment like ?) order by ifnull(name,'1'),ifnull(Department,'1'),ifnull(SubDepartment,'1')", telephone.Extra2 ?? "", pattern, pattern, pattern, pattern, pattern, pattern, pattern);
                }
                catch
                {
                    tele = conn.Query<Telephone>("Select * from Telephone where Extra2  = ? order by ifnull(name,'1'),ifnull(Department,'1'),ifnull(SubDepartment,'1')", telephone.Extra2 ?? "");

                }
            }
            return tele.ToList();
        }

        public string AddTelephone(Telephone service)
        {
            conn.Insert(service);
            return "success";
        }
        /// <summary>
        /// Query must be one or more parenthesised tuples of nine values, in the column order
        /// listed here, for example "(...),(...)".
        /// </summary>
        public string InsertQuery(string Query)
        {
            conn.Execute("Insert INTO Telephone (Department,Mobile,Name,PhoneOffice,PhoneResi,SubDepartment,Extra1,Extra2,Extra3) VALUES " + Query);
            return "success";
        }
        /// <summary>
        /// The rows returned are discarded, and "success" comes back once the call returns; any
        /// exception propagates to the caller.
        /// </summary>
        public string Custom(string query)
        {
            conn.Query<Telephone>(query);
            return "success";
        }
        public string Delete()
        {
            conn.Execute("Delete From Telephone");
            return "success";
        }
    }
}
