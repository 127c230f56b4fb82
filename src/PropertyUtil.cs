/*
 * Pulls a member's name out of a lambda such as x => x.name, so names can be written as code
 * instead of string literals.
 */
using UnityEngine;
using System.Linq.Expressions;

public static class PropertyUtil
{
    private static string GetPropertyName<TObject>(this TObject type,Expression<System.Func<TObject,object>> propertyRefExpr)
    {
       return GetPropertyNameCore(propertyRefExpr.Body);
    }

    public static string GetName<TObject>(Expression<System.Func<TObject, object>> propertyRefExpr)
    {
      return GetPropertyNameCore(propertyRefExpr.Body);
    }

    private static string GetPropertyNameCore(Expression propertyRefExpr)
    {
       
        // A value-type member boxed to object is wrapped in a Convert node: x => x.count with an
        // int count arrives as Convert(MemberAccess), and its operand yields "count". Any other
        // lambda shape gives null.
        if (propertyRefExpr.NodeType != ExpressionType.MemberAccess) 
        {
            var unaryExpression = propertyRefExpr as UnaryExpression;
            if (unaryExpression != null && unaryExpression.NodeType==ExpressionType.Convert)
            {
                var memberExpression = unaryExpression.Operand as MemberExpression;
                return memberExpression?.Member.Name;
            }
        }
        else
        {
            var memberExpression = propertyRefExpr as MemberExpression;
            return memberExpression.Member.Name;
        }
        return null;
    }

}
