/*
 * Describes one kind of AI consultation, with English and Arabic description and question text;
 * Sort is a byte, so order values run from 0 to 255.
 */
using System;

namespace SyveRio.Shared;

public class AIConsultationTypesModel
{
    public int Id { get; set; }

    public string Description { get; set; }

    public string DescriptionArabic { get; set; }

    public string Question { get; set; }

    public string QuestionArabic { get; set; }

    public DateTime CreatedDate { get; set; }

    public byte Sort { get; set; }
}
