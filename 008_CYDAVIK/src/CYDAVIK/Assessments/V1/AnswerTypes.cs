/*
 * Answer type values; DEFAULT is 0, so an unset field reads DEFAULT.
 */
namespace CYDAVIK.Assessments.V1
{
  public enum AnswerTypes
  {
    DEFAULT,
    NUMERIC,
    TEXT,
    CASE_SENSITIVE,
    OTHER_TEXT
  }
}
