/*
 * Decides which type pairs get a ClassMapper and builds one for a pair that passes. A pair matches
 * only when IsIgnoreType, inherited from DataRowMapperFactory, reports neither side. Create
 * repeats that check before it constructs the mapper.
 */
using System;

namespace Origin.Mapper
{
    /// <summary>
    /// 类到类的映射器工厂，与 DataRowMapperFactory 忽略相同的类型。
    /// </summary>
    public class ClassMapperFactory : DataRowMapperFactory
    {
        public ClassMapperFactory()
            : base()
        {
        }

        public override bool IsMatch(Type fromType, Type toType)
        {
            if (fromType == null)
            {
                throw new ArgumentNullException("fromType");
            }
            if (toType == null)
            {
                throw new ArgumentNullException("toType");
            }
            return !IsIgnoreType(fromType) && !IsIgnoreType(toType);
        }

        public override IMapper Create(Type fromType, Type toType)
        {
            // IsMatch raises ArgumentNullException for a null type before the message below is
            // formatted.
            if (!IsMatch(fromType, toType))
            {
                throw new InvalidOperationException(string.Format("当前模型映射提供程序ClassMapperFactory无法将类型{0}映射至类型{1}。", fromType.FullName, toType.FullName));
            }
            return new ClassMapper(fromType, toType);
        }
    }
}
