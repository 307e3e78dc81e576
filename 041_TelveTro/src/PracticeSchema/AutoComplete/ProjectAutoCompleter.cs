/*
 * Configures the base auto-completer over "Project_View", keyed on ProjectKey, with ProjectNumber,
 * Description and a field named ProjectTemplateKey and ProjectTemplateId joined by a double
 * underscore.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class ProjectAutoCompleter : DataAutoCompleter
	{
		public ProjectAutoCompleter() : base("Project_View", ProjectEntity.ProjectKey, new string[] { ProjectEntity.ProjectNumber, $"{ProjectEntity.ProjectTemplateKey}__{ProjectTemplateEntity.ProjectTemplateId}" , ProjectEntity.Description })
		{
		}
	}
}
