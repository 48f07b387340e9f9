/*
 * Holds the SQL text for the FTS4 full-text tables FTSProduct and FTSCategory: creating and
 * dropping them, filling them from the catalog tables, removing rows by id, and the suggestion and
 * search queries that read them. Many strings are templates with numbered {0}-style placeholders,
 * and some are meant to be nested in others. A product query part fills {0} of the paged or by-id
 * populate commands, and the stop-word clause fills {1} of the suggestion queries. The populate
 * commands name indexes with INDEXED BY, which fails when the index is absent, so the indexes
 * built by IndexRepository's scripts must exist before they run.
 */
using System;
using System.Linq;
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public static class FtsScripts
    {
        public const string ConstantSearchWords = "TEXTESEARCHWORDS";

        /// <summary>
        /// The unicode61 tokenizer exists in SQLite from this version on. Older engines need the
        /// Off value, which keeps the FTS4 default tokenizer.
        /// </summary>
        internal const string ConstantSQLiteMinimumVersionForUnicode61Tokenizer = "3.7.13";
        /// <summary>
        /// Fills {0} of the two create commands. remove_diacritics=1 makes unicode61 fold accented
        /// letters to their base letters, so a search for 'e' also finds 'é'.
        /// </summary>
        internal const string ConstantSQLiteUnicode61TokenizerOn = ", tokenize=unicode61 'remove_diacritics=1'";
        internal const string ConstantSQLiteUnicode61TokenizerOff = "";
        internal const string ConstantSQLiteGetVersion = "SELECT sqlite_version()";
        /// <summary>
        /// Creating this temp table fails on an engine without unicode61, so its success tells
        /// whether the tokenizer is there. {0} gives each probe its own table name.
        /// </summary>
        internal const string ConstantSQLiteCheckTokenizer = "CREATE VIRTUAL TABLE temp.testunicode61_{0} USING fts4 (Test, tokenize=unicode61 'remove_diacritics=1')";

        internal const string ConstantFTSProduct = "FTSProduct";
        /// <summary>
        /// languageid=Language adds a hidden integer column, and every MATCH in this class is
        /// paired with a language filter so rows of other languages stay out. Column order matters:
        /// offsets() numbers the columns from ProductId as 0 to ENumber as 4.
        /// </summary>
        internal const string ConstantFTSProductsCreateCommand = "CREATE VIRTUAL TABLE IF NOT EXISTS [FTSProduct] "
                                                                 + "USING fts4 (ProductId, Reference, Description, SearchWords, ENumber, languageid=Language {0});";
        internal const string ConstantFTSCategoryCreateCommand = "CREATE VIRTUAL TABLE IF NOT EXISTS [FTSCategory] "
                                                                 + "USING fts4 (CategoryID, CategoryName, MarketingTexts, languageid=Language {0});";

        internal const string ConstantFTSProductDropCommand = " drop table if exists [FTSProduct]; ";
        internal const string ConstantFTSCategoryDropCommand = " drop table if exists [FTSCategory]; ";

        internal const string ConstantFTSGetSearchWordsFeatureID = "select Id from Features where Type=@searchWordsFeature";

        /// <summary>
        /// {0} is the ENumber expression, {1} the description table, {2} the index forced on it and
        /// {3} the search-words feature id. Left joins keep a product that has no description or
        /// search words; its text columns come out null.
        /// </summary>
        internal const string ConstantFTSPopulateProductQueryPart = @"
                INSERT into FTSProduct (ProductId, Reference, Description, SearchWords, ENumber, Language)
                select p.Id, p.Reference, pd.Value [Description], pfv.Value [SearchWords], {0}, pd.[Language] as [Language]
                from Products p
                left join {1} pd INDEXED BY {2} on (pd.ProductId = p.Id)
                left join PFeatures pf INDEXED BY idx_pfeatures_feature_and_product on (pf.ProductId = p.Id and pf.FeatureId = {3})
                left join PFeatureValues pfv INDEXED BY idx_pfeaturevalues_pfeature_lang on (pfv.PFeatureId = pf.Id and pfv.[language]=pd.[Language])";

        /// <summary>
        /// This variant inserts no Language value, so rows fall under FTS4's default language id 0.
        /// The description comes from the Products column named by {1}, and the search words come
        /// straight from PFeatures.
        /// </summary>
        internal const string ConstantFTSPopulateProductDeepQueryPart = @"
                INSERT into FTSProduct (ProductId, Reference, Description, SearchWords, ENumber)
                select p.Id, p.Reference, p.{1}, pf.Value [SearchWords], {0}
                from Products p
                left join PFeatures pf INDEXED BY idx_pfeatures_feature_and_product on (pf.ProductId = p.Id and pf.FeatureId = {2})";

        /// <summary>
        /// Writes directly into the FTS4 content shadow table, whose columns are stored as
        /// c&lt;index&gt;&lt;name&gt;, so c2Description is the third column. It refreshes one page
        /// of products, LIMIT offset, count, from the {0} table's text in the row's language.
        /// </summary>
        internal const string ConstantFTSUpdateProductDescriptionQuery = @"UPDATE [FtsProduct_content] 
            set c2Description = 
                (SELECT pd.[Value] FROM {0} pd WHERE pd.ProductId=FTSProduct_content.c0ProductId and [FtsProduct_content].langid = pd.Language)
                WHERE FtsProduct_content.c0ProductId IN (SELECT Id FROM Products ORDER BY Id LIMIT {1}, {2})";

        /// <summary>
        /// Strips dots, spaces and hyphens from the ENumber, e.g. 'E 12.3-4' becomes 'E1234'.
        /// </summary>
        internal const string ConstantFTSProductsAddENumber = "REPLACE(REPLACE(REPLACE(p.ENumber, '.', ''), ' ' , ''), '-', '')";

        /// <summary>
        /// {1} is the row offset and {2} the page size. Ordering by Id keeps successive pages apart
        /// while the data is unchanged, e.g. offset 0 then 500 with a page size of 500.
        /// </summary>
        internal const string ConstantFTSPopulateProductCommand = @"
                {0}
                ORDER BY p.Id LIMIT {1}, {2}";

        /// <summary>
        /// {1} is a comma-separated id list inserted as text.
        /// </summary>
        internal const string ConstantFTSPopulateProductByIds = @"
                {0}
                WHERE p.Id in ({1})";

        /// <summary>
        /// The inner join on names gives a category one row per language it has a name in, and the
        /// details text is joined on that same language. {0} and {1} are the offset and the page
        /// size.
        /// </summary>
        internal const string ConstantFTSPopulateCategoryCommand = @"
                 INSERT into FTSCategory (CategoryId,  CategoryName, MarketingTexts,  Language)
                 SELECT c.ID, cn.[Value] as [Name], cd.[Value] as [MarketText], cn.[Language] as [Language]
                 FROM Categories c
                 inner join CategoryNames cn on (c.Id= cn.CategoryID)
                 left join CategoryDetails cd on (c.Id = cd.CategoryId and cd.[language]=cn.[Language])
                 WHERE (cd.[Value] is not null or cn.[Value] is not null) 
                 ORDER BY c.Id LIMIT {0}, {1}";

        internal const string ConstantFTSPopulateCategoryByIds = @"
                 INSERT into FTSCategory (CategoryId,  CategoryName, MarketingTexts,  Language)
                 SELECT c.ID, cn.[Value] as [Name], cd.[Value] as [MarketText], cn.[Language] as [Language]
                 FROM Categories c
                 inner join CategoryNames cn on (c.Id= cn.CategoryID)
                 left join CategoryDetails cd on (c.Id = cd.CategoryId and cd.[language]=cn.[Language])
                 WHERE (cd.[Value] is not null or cn.[Value] is not null) and c.Id in ({0})";

        /// <summary>
        /// FTS tables have no unique key, so re-inserting the same ids with a ByIds populate
        /// command adds duplicate rows unless these deletes run first.
        /// </summary>
        internal const string ConstantFTSProductRemoveByIds = "delete from FTSProduct where ProductId in ({0})";
        internal const string ConstantFTSCategoryRemoveByIds = "delete from FTSCategory where CategoryId in ({0})";

        /// <summary>
        /// Reference matches come first as Source 1, with the product id. Source 2 rows carry one
        /// matched word taken by snippet() with empty markers and a one-token window, where column
        /// -1 means any column. {0} sets the category window and {1} appends extra 'and' clauses
        /// after 1=1. DISTINCT folds words found in several rows, and the result is capped at 100
        /// rows.
        /// </summary>
        internal const string ConstantSearchSuggestionsNoENumber = @"
            SELECT DISTINCT [ProductId], [Reference], [MatchingWord]
            from
            (
                SELECT 1 [Source], [ProductId], [Reference], null [MatchingWord]
                FROM [FTSProduct]
                WHERE ([Reference] MATCH @term and [language]=@language)
    
                union all
    
                SELECT 2, null, null, lower(snippet(FTSProduct, '', '', ' ', -1, 1))
                FROM [FTSProduct]
                WHERE [Description] MATCH @term and [language]=@language
                union all
                SELECT 2, null, null, lower(snippet(FTSProduct, '', '', ' ', -1, 1))
                FROM [FTSProduct]
                WHERE [SearchWords] MATCH @term and [language]=@language
    
                union all
    
                SELECT 2, null, null, lower(snippet(FTSCategory, '', '', ' ', -1, {0}))
                FROM FTSCategory 
                WHERE
                [FTSCategory] MATCH @term and [language]=@language
                and (1=1  {1})
            ) tmp
            order by Source asc, MatchingWord asc, UPPER(Reference) asc
            limit 100";

        internal const string ConstantSearchSuggestionsWithENumber = @"
            SELECT DISTINCT [ProductId], [Reference], [ENumber], [MatchingWord]
            FROM
            (
                SELECT 1 [Source], [ProductId],
                case when (substr(offsets(FTSProduct), 1, 2) = '1 ') then [Reference] else '' end as [Reference],
                case when (substr(offsets(FTSProduct), 1, 2) = '4 ') then [ENumber] else '' end as [ENumber],
                null [MatchingWord]
                FROM [FTSProduct]
                WHERE ([Reference] MATCH @term and [language]=@language) OR ([ENumber] MATCH @enumberMatch and [language]=@language)
    
                union all
    
                SELECT 2, null, null, null, lower(snippet(FTSProduct, '', '', ' ', -1, 1))
                FROM [FTSProduct]
                WHERE [Description] MATCH @term and [language]=@language
                union all
                SELECT 2, null, null, null, lower(snippet(FTSProduct, '', '', ' ', -1, 1))
                FROM [FTSProduct]
                WHERE [SearchWords] MATCH @term and [language]=@language
    
                union all
    
                SELECT 2, null, null, null, lower(snippet(FTSCategory, '', '', ' ', -1, {0}))
                FROM FTSCategory 
                WHERE
                [FTSCategory] MATCH @term and [language]=@language
                and (1=1  {1})
            ) tmp
            order by Source asc, MatchingWord asc, UPPER(Reference) asc
            limit 100";

        /// <summary>
        /// These are LIKE patterns; the % in the first one matches any ending.
        /// </summary>
        internal static readonly string[] ConstantStopWords = { "BrarorenText%", "<div", "div", "br", "lt", "gt" };

        /// <summary>
        /// Formatted with one stop word, this clause fits {1} of the suggestion queries and drops
        /// categories whose one-token snippet matches that pattern.
        /// </summary>
        internal const string ConstantSeaerchMatchingWordsRemoveStopWords = " and snippet(FTSCategory, '', '', '', -1, 1) not like '{0}'";

        /// <summary>
        /// [Order] is the first character of offsets(), the column of the first hit: 1 for
        /// CategoryName, 2 for MarketingTexts. Sorting by the offsets text puts name hits before
        /// text hits, then orders by Level ascending.
        /// </summary>
        internal const String ConstantSearchCategories = @"           
            SELECT substr(offsets(FTSCategory),1,1) [Order], fts.CategoryId [Id], c.ParentId, fts.CategoryName [Name], c.Level
            FROM FTSCategory fts
            INNER JOIN Categories c on fts.CategoryId=c.Id
            WHERE FtsCategory match @term and language = @language
            order by offsets(FTSCategory), [Level]
            limit @limit";

        internal const String ConstantSearchCategoriesCount = @"             
            SELECT count(*)
            FROM FTSCategory fts
            WHERE FtsCategory match @term and language = @language";

        /// <summary>
        /// Description hits (Source 2) sort before SearchWords hits (Source 3). A product found
        /// both ways can appear twice when its matched words differ, because DISTINCT covers the
        /// word too.
        /// </summary>
        internal const String ConstantSearchProducts = @"
            
            SELECT DISTINCT [ProductId] as [Id], [Description] as [Name], [MatchingWord]
            
            from (
            
            SELECT 2 [Source], ProductId, Description, lower(snippet(FTSProduct, '', '', ' ', -1, 1)) as [MatchingWord]
                FROM [FTSProduct]
                WHERE [Description] MATCH @term and [language]=@language
    
                union all
    
                SELECT 3 [Source], ProductId, Description, lower(snippet(FTSProduct, '', '', ' ', -1, 1)) as [MatchingWord]
                FROM [FTSProduct]
                WHERE [SearchWords] MATCH @term and [language]=@language            
            ) tmp
            order by Source asc, MatchingWord asc, UPPER(Description) asc
            limit @limit";

        internal const String ConstantSearchProductsCount = @"           
            SELECT count(*)
            FROM FTSProduct fts
            WHERE FTSProduct match @term and language = @language";

        /// <summary>
        /// Reference and ENumber take separate match terms, and a hit on either one is enough. The
        /// result is capped at 100 rows with no ordering.
        /// </summary>
        internal const String ConstantSeaerchProductsByReferenceOrENumber = @"
            SELECT Reference [Reference], ProductId [Id]
            FROM FTSProduct fts
            WHERE (Reference MATCH @referenceMatch and language = @language) OR (ENumber MATCH @enumberMatch and language = @language)
            limit 100";

        internal const String ConstantSearchProductsByReference = @"
            SELECT Reference [Reference], ProductId [Id]
            FROM FTSProduct fts
            WHERE (Reference MATCH @referenceMatch and language = @language)
            limit 100";
    }
}
