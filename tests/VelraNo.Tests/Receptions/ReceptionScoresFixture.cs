/*
 * Gives the ReceptionScores collection one shared GroupFixture, named velrano_reception_scores,
 * for all its tests.
 */
namespace VelraNo.Tests.Receptions;

public sealed class ReceptionScoresFixture() : GroupFixture("velrano_reception_scores");

[CollectionDefinition("ReceptionScores")]
public class ReceptionScoresCollection : ICollectionFixture<ReceptionScoresFixture>;
