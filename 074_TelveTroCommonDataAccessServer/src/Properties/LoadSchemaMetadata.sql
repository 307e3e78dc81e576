-- LoadSchemaMetadata: the schema of the dbo tables, views, procedures and table types, read from SQL Server's
-- catalog views in the result sets and order SchemaMetadata.LoadFromReader reads them. Takes no values.
SET NOCOUNT ON;

-- 1. Keys (primary key and unique constraints) of tables, grouped by TABLE_NAME then CONSTRAINT_NAME.
SELECT t.name AS TABLE_NAME, k.name AS CONSTRAINT_NAME, c.name AS COLUMN_NAME
FROM sys.key_constraints k
JOIN sys.tables t ON t.object_id = k.parent_object_id
JOIN sys.index_columns ic ON ic.object_id = k.parent_object_id AND ic.index_id = k.unique_index_id
JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id
WHERE t.schema_id = SCHEMA_ID('dbo') AND t.is_ms_shipped = 0
ORDER BY t.name, k.name, ic.key_ordinal;

-- 2. Columns whose values come from the unique identifier counters: (table name, column name).
IF OBJECT_ID('dbo.COMMON_Unique_Identifier_Counter', 'U') IS NOT NULL
    EXEC sp_executesql N'SELECT table_name, column_name FROM dbo.COMMON_Unique_Identifier_Counter ORDER BY table_name';
ELSE
    SELECT CAST(NULL AS sysname) AS table_name, CAST(NULL AS sysname) AS column_name WHERE 1 = 0;

-- 3. Columns of tables and views, grouped by TABLE_NAME.
SELECT o.name AS TABLE_NAME,
    CASE o.type WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE,
    c.name AS COLUMN_NAME,
    CAST(c.is_identity AS bit) AS IS_AUTO_NUM,
    CASE WHEN c.is_identity = 1 OR c.is_computed = 1 OR TYPE_NAME(c.system_type_id) = 'timestamp' THEN 'Disallowed'
         WHEN c.is_nullable = 0 AND c.default_object_id = 0 THEN 'Required'
         ELSE 'Optional' END AS ON_INSERT,
    TYPE_NAME(c.system_type_id) AS TYPE_NAME,
    CAST(CASE WHEN TYPE_NAME(c.system_type_id) IN ('nvarchar', 'nchar', 'ntext') AND c.max_length > 0 THEN c.max_length / 2
              WHEN TYPE_NAME(c.system_type_id) IN ('varchar', 'char', 'text', 'varbinary', 'binary', 'image') THEN c.max_length
              ELSE c.precision END AS int) AS COLUMN_PRECISION,
    CAST(c.scale AS int) AS COLUMN_SCALE,
    c.collation_name AS COLUMN_COLLATION,
    CAST(c.is_nullable AS bit) AS IS_NULLABLE
FROM sys.objects o
JOIN sys.columns c ON c.object_id = o.object_id
WHERE o.type IN ('U', 'V') AND o.schema_id = SCHEMA_ID('dbo') AND o.is_ms_shipped = 0
ORDER BY o.name, c.column_id;

-- 4. Foreign keys, grouped by CONSTRAINT_NAME, columns in key order.
SELECT fk.name AS CONSTRAINT_NAME, pt.name AS TABLE_NAME, pc.name AS COLUMN_NAME,
    rt.name AS REFERENCED_TABLE_NAME, rc.name AS REFERENCED_COLUMN_NAME
FROM sys.foreign_keys fk
JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id
JOIN sys.tables pt ON pt.object_id = fk.parent_object_id
JOIN sys.columns pc ON pc.object_id = fkc.parent_object_id AND pc.column_id = fkc.parent_column_id
JOIN sys.tables rt ON rt.object_id = fk.referenced_object_id
JOIN sys.columns rc ON rc.object_id = fkc.referenced_object_id AND rc.column_id = fkc.referenced_column_id
WHERE pt.schema_id = SCHEMA_ID('dbo') AND rt.schema_id = SCHEMA_ID('dbo')
ORDER BY fk.name, fkc.constraint_column_id;

-- 5. Procedures and functions with their parameters (NULL for none), grouped by SPECIFIC_NAME.
SELECT r.SPECIFIC_NAME, p.PARAMETER_NAME
FROM INFORMATION_SCHEMA.ROUTINES r
LEFT JOIN INFORMATION_SCHEMA.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.SPECIFIC_SCHEMA AND p.SPECIFIC_NAME = r.SPECIFIC_NAME
WHERE r.SPECIFIC_SCHEMA = 'dbo'
ORDER BY r.SPECIFIC_NAME, p.ORDINAL_POSITION;

-- 6. Keys of user-defined table types, grouped by TABLE_TYPE_NAME then CONSTRAINT_NAME.
SELECT tt.name AS TABLE_TYPE_NAME, k.name AS CONSTRAINT_NAME, c.name AS COLUMN_NAME
FROM sys.table_types tt
JOIN sys.key_constraints k ON k.parent_object_id = tt.type_table_object_id
JOIN sys.index_columns ic ON ic.object_id = k.parent_object_id AND ic.index_id = k.unique_index_id
JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id
WHERE tt.schema_id = SCHEMA_ID('dbo')
ORDER BY tt.name, k.name, ic.key_ordinal;

-- 7. Columns of user-defined table types, grouped by TABLE_TYPE_NAME; COLUMN_INDEX counts from 0.
SELECT tt.name AS TABLE_TYPE_NAME, c.name AS COLUMN_NAME,
    CAST(ROW_NUMBER() OVER (PARTITION BY tt.name ORDER BY c.column_id) - 1 AS int) AS COLUMN_INDEX,
    CAST(c.is_identity AS bit) AS IS_AUTO_NUM,
    TYPE_NAME(c.system_type_id) AS TYPE_NAME,
    CAST(CASE WHEN TYPE_NAME(c.system_type_id) IN ('nvarchar', 'nchar', 'ntext') AND c.max_length > 0 THEN c.max_length / 2
              WHEN TYPE_NAME(c.system_type_id) IN ('varchar', 'char', 'text', 'varbinary', 'binary', 'image') THEN c.max_length
              ELSE c.precision END AS int) AS COLUMN_PRECISION,
    CAST(c.scale AS int) AS COLUMN_SCALE,
    c.collation_name AS COLUMN_COLLATION,
    CAST(c.is_nullable AS bit) AS IS_NULLABLE
FROM sys.table_types tt
JOIN sys.columns c ON c.object_id = tt.type_table_object_id
WHERE tt.schema_id = SCHEMA_ID('dbo')
ORDER BY tt.name, c.column_id;
