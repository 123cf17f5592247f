-- Report queries shipped as PDXplorerQueries.sqlite beside the program. Rebuild the file with:
--   sqlite3 PDXplorerQueries.sqlite < PDXplorerQueries.sql
-- user_version must equal the fourth part of <Version> in PDXplorerDB.csproj.
-- Element is the detail table that lists the query; Generator '' matches every package; a single
-- {0} in SQL is replaced by the id of the selected row, so the SQL holds no other brace.
PRAGMA user_version = 3;

CREATE TABLE Query (
  Query_Id INTEGER PRIMARY KEY,
  Element TEXT NOT NULL,
  Name TEXT NOT NULL,
  Generator TEXT NOT NULL DEFAULT '',
  SQL TEXT NOT NULL,
  Notes TEXT,
  Tokens TEXT
);

INSERT INTO Query (Element, Name, SQL, Notes) VALUES
('ProductDataeXchangePackage', 'Package information',
 'SELECT * FROM PackageInfo',
 'Import, signature and schema details of this package'),
('ProductDataeXchangePackage', 'Top-level items',
 'SELECT Class, Type, Number, Revision, Status, Description FROM ItemMaster WHERE ElementName = ''Item'' AND IsTopLevel = ''Yes'' ORDER BY Number',
 'Items marked as top level'),
('ProductDataeXchangePackage', 'Element counts',
 'SELECT ElementName, Class, COUNT(*) AS Count FROM ItemMaster GROUP BY ElementName, Class ORDER BY ElementName, Class',
 'Items, changes and manufacturer parts by class'),
('Item', 'Bill of materials',
 'SELECT RowSequence AS Find, ChildNumber AS Number, ChildIteration AS Revision, Quantity, RefDes, ChildDescription AS Description FROM ItemRelation WHERE RelationLabel = ''BOM'' AND Parent_Id = {0} ORDER BY CAST(RowSequence AS INTEGER), CAST(RelationRowSort AS INTEGER)',
 'BOM lines of the selected item'),
('Item', 'Where used',
 'SELECT ParentNumber AS Number, ParentIteration AS Revision, RowSequence AS Find, Quantity, ParentDescription AS Description FROM ItemRelation WHERE RelationLabel = ''BOM'' AND Child_Id = {0} ORDER BY ParentNumber',
 'Assemblies that use the selected item'),
('ItemMaster', 'Part bill of materials',
 'SELECT RowSequence AS Find, ChildClass AS Class, ChildNumber AS Number, ChildIteration AS Revision, Quantity, RefDes, ChildDescription AS Description FROM ItemRelation WHERE RelationLabel = ''BOM'' AND Parent_Id = {0} ORDER BY CAST(RowSequence AS INTEGER), CAST(RelationRowSort AS INTEGER)',
 'BOM lines of the selected part'),
('ItemMaster', 'Part sources',
 'SELECT ChildOwner AS Manufacturer, ChildNumber AS Number, ChildDescription AS Description FROM ItemRelation WHERE RelationLabel = ''Source'' AND Parent_Id = {0} ORDER BY CAST(RelationRowSort AS INTEGER)',
 'Approved manufacturer parts of the selected part'),
('ItemMaster', 'Relations',
 'SELECT RelationLabel AS Relation, ParentClass, ParentNumber, ChildClass, ChildNumber, ChildDescription FROM ItemRelation WHERE Parent_Id = {0} OR Child_Id = {0} ORDER BY RelationLabel, ParentNumber, ChildNumber',
 'Every relation to or from the selected element'),
('Change', 'Change markups',
 'SELECT RelationLabel AS Markup, ParentNumber AS Item, MarkupCode, RowSequence AS Find, ChildNumber AS Number, Quantity, ChildDescription AS Description FROM ItemRelation WHERE Change_Id = {0} ORDER BY RelationLabel, ParentNumber, CAST(RelationRowSort AS INTEGER), CAST(MarkupRowSort AS INTEGER)',
 'BOM, file and source markups of the selected change'),
('ManufacturerPart', 'Used as source',
 'SELECT ParentNumber AS Item, ParentIteration AS Revision, ParentDescription AS Description FROM ItemRelation WHERE RelationLabel = ''Source'' AND Child_Id = {0} ORDER BY ParentNumber',
 'Items that list the selected manufacturer part'),
('Attachment', 'Attached to',
 'SELECT RelationLabel AS Relation, ParentClass AS Class, ParentNumber AS Number, ParentDescription AS Description FROM ItemRelation WHERE RelationLabel IN (''File'', ''MarkupFile'') AND Child_Id = {0} ORDER BY ParentNumber',
 'Elements that hold the selected file'),
('Contact', 'Owned elements',
 'SELECT ElementName, Class, Type, Number, Description FROM ItemMaster WHERE Owner_Id = {0} ORDER BY ElementName, Number',
 'Items, changes and parts owned by the selected contact'),
('SupplierPart', 'Supplier part',
 'SELECT * FROM SupplierPart WHERE SupplierPart_Id = {0}',
 'All attributes of the selected supplier part');

UPDATE Query SET Tokens = LOWER(Element || ' ' || Name || ' ' || IFNULL(Notes, ''));
