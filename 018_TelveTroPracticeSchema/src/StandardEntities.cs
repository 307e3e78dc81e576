namespace TelveTro.PracticeSchema
{
  // The shared entity instances that callers reach by a short name.
  public static class StandardEntities
  {
    public static InteractionEntity Interaction
    {
      get { return InteractionEntity.Instance; }
    }
  }
}
