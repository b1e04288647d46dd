/*
 * Maps ADO.NET rows onto entity objects by reflection, pairing each public property with the
 * column of the same name. Both overloads create a fresh T through its parameterless constructor,
 * copy matching column values and turn DBNull into null. Derived business classes call them on the
 * DataTable their data-layer call returns. Only the table overload narrows long values to int and
 * writes per-property failures to the error log instead of throwing.
 */
using PrilaTec.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
namespace PrilaTec.BLL
{
    public class BaseBLL
    {
        protected static T DataSourceToEntry<T>(DataRow r)
        {
            // CreateInstance needs a public parameterless constructor on T; properties with no
            // matching column keep the defaults that constructor leaves.
            T t = System.Activator.CreateInstance<T>();
            foreach (PropertyInfo propertyInfo in t.GetType().GetProperties())
            {
                if (r.Table.Columns.Contains(propertyInfo.Name))
                {
                    object value = r[propertyInfo.Name];
                    if (value.GetType() == typeof(DBNull))
                    {
                        value = null;
                    }
                    // This overload has no catch, so a type mismatch between column and property
                    // throws straight to the caller.
                    propertyInfo.SetValue(t, value, null);
                }
            }
            return t;
        }

        protected static List<T> DataSourceToEntry<T>(System.Data.DataTable dt)
        {
            List<T> list = new List<T>();
            // Properties are read once per call and reused for every row, since all rows share the
            // same columns.
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (System.Data.DataRow dataRow in dt.Rows)
            {
                T result = System.Activator.CreateInstance<T>();
                // The entry is added before it is filled, so a row whose properties fail still
                // appears in the list with whatever values were set.
                list.Add(result);
                foreach (PropertyInfo propertyInfo in properties)
                {
                    if (!dt.Columns.Contains(propertyInfo.Name))
                    {
                        continue;
                    }
                    try
                    {
                        object value = dataRow[propertyInfo.Name];
                        if (value.GetType() == typeof(DBNull))
                        {
                            value = null;
                        }
                        else if (value.GetType() == typeof(long))
                        {
                            // Parsing the text form narrows a long to int, e.g. 42L becomes "42"
                            // and then 42; a value outside the int range throws OverflowException,
                            // which the catch below absorbs, leaving that property at its default.
                            value = int.Parse(value.ToString());
                        }
                        propertyInfo.SetValue(result, value, null);
                    }
                    catch (Exception ex)
                    {
                        // Only the stack trace is logged, and the loop moves on to the next
                        // property.
                        LogHelper.WriteErrToFile("BaseBLL", "DataSourceToEntry", ex.StackTrace);
                    }
                }
            }
            return list;
        }
    }
}
