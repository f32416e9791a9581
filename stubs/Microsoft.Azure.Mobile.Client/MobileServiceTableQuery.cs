// Stand-in for the Azure Mobile Apps client's online table and table queries (string == filters joined by && only).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices
{
	public interface IMobileServiceTable<T>
	{
		IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);
	}

	public interface IMobileServiceTableQuery<T>
	{
		Task<List<T>> ToListAsync();
	}

	// A query on the server table.
	internal class MobileServiceTableQuery<T> : IMobileServiceTable<T>, IMobileServiceTableQuery<T>
	{
		readonly MobileServiceClient client;
		readonly List<Expression<Func<T, bool>>> predicates;

		public MobileServiceTableQuery(MobileServiceClient client, List<Expression<Func<T, bool>>> predicates = null)
		{
			this.client = client;
			this.predicates = predicates ?? new List<Expression<Func<T, bool>>>();
		}

		public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate) =>
			new MobileServiceTableQuery<T>(client, predicates.Concat(new[] { predicate }).ToList());

		public async Task<List<T>> ToListAsync()
		{
			var query = predicates.Count == 0 ? null : new Dictionary<string, string> { ["$filter"] = Filter() };
			var rows = await client.SendAsync(HttpMethod.Get, MobileServiceClient.Url(client.MobileAppUri, "tables/" + typeof(T).Name, query), null).ConfigureAwait(false);
			return rows?.ToObject<List<T>>() ?? new List<T>();
		}

		string Filter() => string.Join(" and ", predicates.Select(p => Term(p.Body)));

		/// <summary>
		/// Only `column == value` joined by `&amp;&amp;` becomes a filter, and Literal takes
		/// strings only. The real client also translates comparisons, other operators, ordering and
		/// paging, and writes numbers, booleans and dates as typed literals.
		/// </summary>
		static string Term(Expression e)
		{
			if (e.NodeType == ExpressionType.AndAlso)
				return Term(((BinaryExpression)e).Left) + " and " + Term(((BinaryExpression)e).Right);
			if (e.NodeType == ExpressionType.Equal)
			{
				var left = Strip(((BinaryExpression)e).Left);
				var right = Strip(((BinaryExpression)e).Right);
				if (!IsColumn(left))
					(left, right) = (right, left);
				if (IsColumn(left))
				{
					var member = ((MemberExpression)left).Member;
					var column = Json.Contract(member.DeclaringType).Properties.FirstOrDefault(p => p.UnderlyingName == member.Name)?.PropertyName ?? member.Name;
					return "(" + column + " eq " + Literal(Expression.Lambda(right).Compile().DynamicInvoke()) + ")";
				}
			}
			throw new NotSupportedException("Only a.Column == value joined by && can be sent to the server: " + e);
		}

		static Expression Strip(Expression e) => e.NodeType == ExpressionType.Convert ? Strip(((UnaryExpression)e).Operand) : e;

		static bool IsColumn(Expression e) => e is MemberExpression m && m.Expression is ParameterExpression;

		static string Literal(object value) => value == null ? "null" : "'" + ((string)value).Replace("'", "''") + "'";
	}
}
