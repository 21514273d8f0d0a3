/// <summary>
/// Carries a question id, its answer list text and an integer correctness flag.
/// </summary>
public class AnswerItemSelect
{
    public int QuestionId { get; set; }
    public string AnswerList { get; set; }
    public int IsCorrect { get; set; }
}
