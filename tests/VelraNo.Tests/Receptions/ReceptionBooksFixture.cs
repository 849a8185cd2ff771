/*
 * Gives the ReceptionBooks collection one shared GroupFixture, named velrano_reception_books, for
 * all its tests.
 */
namespace VelraNo.Tests.Receptions;

public sealed class ReceptionBooksFixture() : GroupFixture("velrano_reception_books");

[CollectionDefinition("ReceptionBooks")]
public class ReceptionBooksCollection : ICollectionFixture<ReceptionBooksFixture>;
