namespace CYDAVIK.Assessments.V1
{
  /// <summary>
  /// Proficiency of a skill result. The server sends levels 1 to 4; SKIPPED stands for a skill
  /// without a result and lies outside that range.
  /// </summary>
  public enum ProficiencyLevel
  {
    SKIPPED = 0
  }
}
