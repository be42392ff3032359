/*
 * Carries day-care free places with a request id, place type, notice text and signed XML.
 */
using System.Collections.Generic;

namespace DTO.Responses
{
public class KindergartenSelectionDto {
  public string AwareText { get; set; }

  public List< DayCareFreePlaceDto > DayCareFreePlaces { get; set; }

  public int FreePlaceType { get; set; }

  public int RequestId { get; set; }

  public string SignedXml { get; set; }
}
}
