/*
 * Holds one named field and its value within an AI consultation, as a row in
 * AIConsultationsModel.Fields.
 */
using System;

namespace SyveRio.Shared;

public class AIConsultationDetailsModel
{
    public int Id { get; set; }

    public int AIConsultationId { get; set; }

    public string FieldName { get; set; }

    public string FieldValue { get; set; }

    public DateTime CreatedDate { get; set; }

    public int PatSeq { get; set; }
}
