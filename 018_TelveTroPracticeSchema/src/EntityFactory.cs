/*
 * Creates the single factory for this assembly's entities, passing SharedEntityFactory.Instance to
 * the base constructor.
 */
using System.Reflection;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.PracticeSchema
	{
	public sealed class EntityFactory : CommonEntityFactory
		{
		private EntityFactory() : base(Assembly.GetExecutingAssembly(), SharedEntityFactory.Instance) { }

		public static EntityFactory Instance
			{
			get { return _instance; }
			}

		private static readonly EntityFactory _instance = new EntityFactory();
		}
	}
