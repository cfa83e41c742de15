/*
 * Copies values between models and ADO.NET data by reflection. DataRows become new objects whose
 * same-named properties are filled, and lists of objects become a DataTable whose columns follow
 * the first item's properties. One object's public properties are also copied onto another, by
 * name or by a target-to-source rule table. Matching is by property name only; targets are created
 * with Activator.CreateInstance, so they need a public parameterless constructor. Values that
 * cannot be assigned directly are converted with Convert.ChangeType after unwrapping Nullable<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// 反射帮助类
    /// </summary>
    public class Reflector
    {
        #region class<---->DataSet
        /// <summary>
        /// 将DataRow转换为Model
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static T ConvertDataRow<T>(DataRow dr) where T : class
        {
            if (dr == null)
            {
                throw new ArgumentNullException("dr", "参数无效");
            }

            T result = Activator.CreateInstance<T>();

            /*依次赋值*/
            PropertyInfo[] properties = typeof(T).GetProperties();

            foreach (PropertyInfo property in properties)
            {
                // Properties without a same-named column are left at their default, as are those
                // whose cell is DBNull.
                if (dr.Table.Columns.Contains(property.Name))
                {
                    if (dr[property.Name] == DBNull.Value)
                    {
                        continue;
                    }
                    // The cell is assigned with no conversion, so the column's type must be
                    // assignable to the property's; an int column into a long property makes
                    // SetValue throw.
                    property.SetValue(result, dr[property.Name], null);
                }
            }
            return result;
        }

        /// <summary>
        /// 将表格装换为列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<T> ConvertTableToList<T>(DataTable data) where T : class
        {
            // A null or empty table gives an empty list, never null.
            var result = new List<T>();
            if (data != null && data.Rows.Count > 0)
            {
                foreach (DataRow dr in data.Rows)
                {
                    T newData = ConvertDataRow<T>(dr);
                    if (newData != null)
                        result.Add(newData);
                }
            }
            return result;
        }
        #endregion

        #region Model<---->DataTable

        /// <summary>
        /// 转换为数据表
        /// </summary>
        /// <param name="listModelData">Model的链表</param>
        /// <returns>数据表</returns>
        public static DataTable ConvertToDataTable(object listModelData)
        {
            // Null, a non-IList argument and an empty list all return null instead of an empty
            // table.
            if (listModelData == null) { return null; }

            if (!(listModelData is IList))
            {
                return null;
            }

            DataTable result = new DataTable();
            IList list = listModelData as IList;
            if (list == null || list.Count == 0)
            {
                return null;
            }

            // The schema comes from the first element only; properties of later elements are
            // copied only where a column of the same name exists.
            var first = list[0];
            Type modelType = first.GetType();
            var propertys = modelType.GetProperties();

            //当列表指定为字符，特殊处理
            bool isString = modelType.FullName.StartsWith("System.");
            // Any type whose full name starts with System., such as string or int, gets a single
            // text column CHD filled from ToString; a list of "A" and "B" gives two rows in CHD.
            if (isString)
            {
                result.Columns.Add("CHD");
            }
            else
            {
                //仅构造用户自定义类的结构,注意此类不能有其它非属性的类型成员
                foreach (var p in propertys)
                {
                    //获取真实数据类型
                    Type type = p.PropertyType;
                    // DataColumn cannot take a Nullable<> type, so a property of type int? becomes
                    // an int column and its nulls stay DBNull.
                    if (type.IsGenericType && type.GetGenericTypeDefinition().IsAssignableFrom(typeof(Nullable<>)))
                    {
                        type = type.GetGenericArguments()[0];
                    }
                    result.Columns.Add(p.Name, type);
                }
            }
            foreach (var member in list)
            {
                DataRow newRow = result.NewRow();
                if (isString)
                {
                    newRow["CHD"] = member.ToString();
                }
                else
                {
                    Type type = member.GetType();
                    //依次取得model属性值，赋给dt
                    var ps = type.GetProperties();
                    foreach (var p in ps)
                    {
                        if (result.Columns.Contains(p.Name))
                        {
                            var v = p.GetValue(member, null);
                            if (v != null)
                            {
                                newRow[p.Name] = v;
                            }
                        }
                    }
                }

                result.Rows.Add(newRow);
            }
            return result;
        }
        #endregion Model<---->DataTable

        #region 模型类型映射---主要用于Model·相同属性的赋值----Request
        /// <summary>
        /// 属性类型映射,目标类型的属性需有同名的源类型属性，并且是系统类型，（系统类型可为null），且目标类型为引用
        /// </summary>
        /// <param name="source">源类型实例，源类型属性需有同名的源类型属性(系统类型可为null)</param>
        /// <param name="target">目标类型实例</param>
        /// <param name="checkType">是否检查类型的转换能力，此情形下，类型必须相一致</param>
        public static void MappingModel(object source, object target, bool checkType = false)
        {
            if (source == null || target == null) { return; }

            var pSourceArray = source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var pTargetArray = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var tp in pTargetArray)
            {
                foreach (var sp in pSourceArray)
                {
                    // For each target property every source property is scanned; a pair is copied
                    // only when names match, the target is writable, the source readable and the
                    // target's type full name starts with System., so nested model properties are
                    // never copied.
                    if ((sp.Name == tp.Name && tp.CanWrite && sp.CanRead) && tp.PropertyType.FullName.StartsWith("System."))
                    {
                        object value = sp.GetValue(source, null);
                        // Assignable types, such as string to string or int to int?, are copied
                        // directly, including null.
                        if (tp.PropertyType.IsAssignableFrom(sp.PropertyType))
                        {
                            tp.SetValue(target, value, null);
                        }
                        else
                        {
                            Type valueType = tp.PropertyType;
                            // Otherwise the target's Nullable wrapper is removed and the value
                            // converted; a source string "12" into an int? target gives valueType
                            // int and stores 12.
                            if (valueType.IsGenericType && valueType.GetGenericTypeDefinition().IsAssignableFrom(typeof(Nullable<>)))
                            {
                                valueType = valueType.GetGenericArguments()[0];
                            }
                            try
                            {
                                tp.SetValue(target, Convert.ChangeType(value, valueType), null);
                            }
                            catch (Exception ex)
                            {
                                // Conversion failures are ignored, leaving the target value
                                // unchanged, unless checkType is true, in which case they surface
                                // as an InvalidCastException naming the property.
                                if (checkType)
                                {
                                    throw new InvalidCastException(string.Format("属性[{0}]的转换异常，{1}", sp.Name, ex.Message));
                                }
                            }

                        }
                    }

                }
            }
        }

        /// <summary>
        /// 属性映射,目标类型的数组中的属性需有同名的源类型属性(系统类型可为null)
        /// </summary>
        /// <param name="source">目标类型的数组中的属性需有同名的源类型属性(系统类型可为null)</param>
        /// <returns></returns>
        public static T[] MappingArrayClass<T>(object source) where T : class
        {
            if (source == null) { return null; }

            if (!(source is IList))
            {
                throw new ArgumentException("参数为用户类的数组或集合", "source");
            }
            List<T> list = new List<T>();
            IList sources = (IList)source;
            foreach (object temp in sources)
            {
                // Null elements are skipped, so the array can be shorter than the source list;
                // each element is mapped with conversion failures ignored.
                if (temp == null) { continue; }
                T model = Activator.CreateInstance<T>();
                MappingModel(temp, model, false);
                list.Add(model);
            }
            return list.ToArray();
        }



        /// <summary> 
        /// 属性类型映射,目标类型的属性需有同名的源类型属性，且类型相一致，拓展了映射规则,
        /// 使得属性不同名情形下也可以映射,但属性间的值需具有可转换性
        /// </summary>
        /// <param name="source">源类型实例，源类型属性需有同名的源类型属性(系统类型可为null)</param>
        /// <param name="target">目标类型实例</param>
        /// <param name="rules">映射规则，目标-源</param>
        public static void MappingModel(object source, object target, Dictionary<string, string> rules)
        {
            if (source == null || target == null) { return; }

            var pSourceArray = source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var pTargetArray = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            foreach (var tp in pTargetArray)
            {
                string sName = string.Empty;
                // rules maps target name to source name; a target with no rule keeps sName empty
                // and can only be filled by a same-named source of assignable type.
                if (rules.Keys.Contains(tp.Name))
                {
                    sName = rules[tp.Name];
                }
                foreach (var sp in pSourceArray)
                {
                    // Targets whose type full name does not start with System. are skipped for
                    // every source property.
                    if (!tp.PropertyType.FullName.StartsWith("System.")) { continue; }
                    object value = sp.GetValue(source, null);
                    // Same-named copies are made only without conversion; conversion is applied
                    // just on the rule path. If both a same-named and a rule-named source match,
                    // the one later in the property array wins because both assignments run.
                    if (sp.Name == tp.Name && tp.CanWrite && tp.PropertyType.IsAssignableFrom(sp.PropertyType))
                    {
                        tp.SetValue(target, value, null);
                    }
                    else if (!string.IsNullOrWhiteSpace(sName) && sp.Name.Equals(sName))
                    {
                        Type valueType = tp.PropertyType;
                        if (valueType.IsGenericType && valueType.GetGenericTypeDefinition().IsAssignableFrom(typeof(Nullable<>)))
                        {
                            valueType = valueType.GetGenericArguments()[0];
                        }
                        try
                        {
                            // Failed conversions on the rule path are always ignored; with a rule
                            // mapping Name to SealName, target Name receives source SealName
                            // converted to Name's type.
                            tp.SetValue(target, Convert.ChangeType(value, valueType), null);
                        }
                        catch
                        { }
                    }
                }
            }
        }
        #endregion
    }
}
