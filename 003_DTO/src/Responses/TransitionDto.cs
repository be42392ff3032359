/*
 * Describes a transition by definition, name, action name and notice text.
 */
namespace DTO.Responses
{
public class TransitionDto {
  public string Definition { get; set; }

  public string Name { get; set; }

  public string ActionName { get; set; }

  public string AwareText { get; set; }
}
}
