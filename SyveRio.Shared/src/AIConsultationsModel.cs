/*
 * Carries one AI consultation for a user: the request type, the user's input, the AI response, a
 * status code and notes, plus a list of named detail fields.
 */
using System;
using System.Collections.Generic;

namespace SyveRio.Shared;

public class AIConsultationsModel
{
    public int Id { get; set; }

    public int UserSeq { get; set; }

    public string? RequestType { get; set; }

    public string? UserInput { get; set; }

    public string? AIResponse { get; set; }

    public DateTime CreatedDate { get; set; }

    public int Status { get; set; }

    public string Notes { get; set; }

    /// <summary>
    /// Has no initializer, so it is null until assigned and callers must check before iterating.
    /// </summary>
    public List<AIConsultationDetailsModel> Fields { get; set; }
}
