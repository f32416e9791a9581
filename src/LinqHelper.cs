/*
 * Wraps LINQ expression building; GetColumnName turns a property name into a lambda "item =>
 * (object)item.Property". Expr and Func return their argument unchanged.
 */
using System;
using System.Linq.Expressions;

namespace FENTARO.StudentApp
{
    internal static class LinqHelper
    {
        public static Expression<Func<T, object>> GetColumnName<T>(string property)
        {
            var param = Expression.Parameter(typeof(T), "item");
            // Throws ArgumentException when T has no property or field of that name.
            var field = Expression.PropertyOrField(param, property);
            // Converting to object boxes value types, so one lambda type fits any property.
            return Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Property(param, property), typeof(object)), param);
        }

        public static Expression<Func<T, R>> Expr<T, R>(Expression<Func<T, R>> f) {
            return f;
        }

        public static Func<T, R> Func<T, R>(Func<T, R> f)
        {
            return f;
        }

    }
}
