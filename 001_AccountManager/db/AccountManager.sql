-- Seed database of the household ledger: the tables DatabaseAccess reads and writes, at database version 1.0.0.0
-- (MainModule's upgrade adds 支払方法詳細マスタ.ロゴ画像/残高管理フラグ and 出納金額.確認フラグ at the first start),
-- with the masters a new ledger starts from. The build turns it into AccountManager.db beside the program.
PRAGMA encoding = 'UTF-8';

-- 制御マスタ: the database version, one row per upgrade (the newest has the highest SEQ)
CREATE TABLE 制御マスタ (
    SEQ INTEGER NOT NULL PRIMARY KEY,
    バージョン TEXT
);

CREATE TABLE 消費税マスタ (
    消費税コード INTEGER NOT NULL PRIMARY KEY,
    消費税名 TEXT,
    税率 REAL
);

CREATE TABLE 支払方法マスタ (
    支払方法コード INTEGER NOT NULL PRIMARY KEY,
    表示順 INTEGER,
    支払方法名 TEXT
);

CREATE TABLE 支払方法詳細マスタ (
    支払方法コード INTEGER NOT NULL,
    支払方法詳細コード INTEGER NOT NULL,
    表示順 INTEGER,
    支払方法詳細名 TEXT,
    PRIMARY KEY (支払方法コード, 支払方法詳細コード)
);

CREATE TABLE 大分類マスタ (
    大分類コード INTEGER NOT NULL PRIMARY KEY,
    表示順 INTEGER,
    大分類名 TEXT
);

CREATE TABLE 中分類マスタ (
    大分類コード INTEGER NOT NULL,
    中分類コード INTEGER NOT NULL,
    表示順 INTEGER,
    中分類名 TEXT,
    PRIMARY KEY (大分類コード, 中分類コード)
);

CREATE TABLE 小分類マスタ (
    大分類コード INTEGER NOT NULL,
    中分類コード INTEGER NOT NULL,
    小分類コード INTEGER NOT NULL,
    表示順 INTEGER,
    小分類名 TEXT,
    PRIMARY KEY (大分類コード, 中分類コード, 小分類コード)
);

CREATE TABLE 購入先マスタ (
    購入先コード INTEGER NOT NULL PRIMARY KEY,
    表示順 INTEGER,
    購入先名 TEXT,
    デフォルト消費税コード INTEGER
);

CREATE TABLE 購入先詳細マスタ (
    購入先コード INTEGER NOT NULL,
    購入先詳細コード INTEGER NOT NULL,
    表示順 INTEGER,
    購入先詳細名 TEXT,
    PRIMARY KEY (購入先コード, 購入先詳細コード)
);

-- チャージマスタ: a charge moves money out of one payment method into another
CREATE TABLE チャージマスタ (
    チャージ番号 INTEGER NOT NULL PRIMARY KEY,
    表示順 INTEGER,
    チャージ名 TEXT,
    入金支払方法コード INTEGER,
    入金支払方法詳細コード INTEGER,
    出金支払方法コード INTEGER,
    出金支払方法詳細コード INTEGER
);

-- 出納ヘッダ: one entry of a day (種別 1 購入, 2 入出金, 3 残高), numbered within its date
CREATE TABLE 出納ヘッダ (
    日付 TEXT NOT NULL,
    ヘッダ番号 INTEGER NOT NULL,
    種別 INTEGER,
    ショップ名 TEXT,
    店舗名 TEXT,
    支払方法コード INTEGER,
    支払方法詳細コード INTEGER,
    明細合計 INTEGER,
    金額合計 INTEGER,
    備考 TEXT,
    登録日時 TEXT,
    PRIMARY KEY (日付, ヘッダ番号)
);

-- 出納明細: the items of a purchase
CREATE TABLE 出納明細 (
    日付 TEXT NOT NULL,
    ヘッダ番号 INTEGER NOT NULL,
    明細番号 INTEGER NOT NULL,
    品名 TEXT,
    大分類コード INTEGER,
    中分類コード INTEGER,
    小分類コード INTEGER,
    単価 INTEGER,
    数量 REAL,
    金額 INTEGER,
    消費税コード INTEGER,
    消費税名 TEXT,
    税率 REAL,
    税込金額 INTEGER,
    備考 TEXT,
    登録日時 TEXT,
    PRIMARY KEY (日付, ヘッダ番号, 明細番号)
);

-- 出納金額: the amounts of an entry per payment method (入出金区分 1 入金, 2 出金, 3 残高)
CREATE TABLE 出納金額 (
    日付 TEXT NOT NULL,
    ヘッダ番号 INTEGER NOT NULL,
    金額番号 INTEGER NOT NULL,
    入出金区分 INTEGER,
    支払方法コード INTEGER,
    支払方法詳細コード INTEGER,
    金額 INTEGER,
    備考 TEXT,
    登録日時 TEXT,
    PRIMARY KEY (日付, ヘッダ番号, 金額番号)
);

INSERT INTO 制御マスタ (SEQ, バージョン) VALUES (1, '1.0.0.0');

INSERT INTO 消費税マスタ (消費税コード, 消費税名, 税率) VALUES (1, '10%', 0.1);
INSERT INTO 消費税マスタ (消費税コード, 消費税名, 税率) VALUES (2, '8%（軽減）', 0.08);
INSERT INTO 消費税マスタ (消費税コード, 消費税名, 税率) VALUES (3, '税込', 0);

-- 支払方法コード 1 (現金) always has a balance (DatabaseAccess.GetMstPaymentBalance)
INSERT INTO 支払方法マスタ (支払方法コード, 表示順, 支払方法名) VALUES (1, 1, '現金');
INSERT INTO 支払方法マスタ (支払方法コード, 表示順, 支払方法名) VALUES (2, 2, 'クレジットカード');
INSERT INTO 支払方法マスタ (支払方法コード, 表示順, 支払方法名) VALUES (3, 3, '電子マネー');
INSERT INTO 支払方法マスタ (支払方法コード, 表示順, 支払方法名) VALUES (4, 4, '銀行');

-- the cards the 1.0.0.0 upgrade gives a logo and a balance flag by name
INSERT INTO 支払方法詳細マスタ (支払方法コード, 支払方法詳細コード, 表示順, 支払方法詳細名) VALUES (3, 1, 1, 'PayPay');
INSERT INTO 支払方法詳細マスタ (支払方法コード, 支払方法詳細コード, 表示順, 支払方法詳細名) VALUES (3, 2, 2, 'd払い');
INSERT INTO 支払方法詳細マスタ (支払方法コード, 支払方法詳細コード, 表示順, 支払方法詳細名) VALUES (3, 3, 3, 'メルペイ');
INSERT INTO 支払方法詳細マスタ (支払方法コード, 支払方法詳細コード, 表示順, 支払方法詳細名) VALUES (3, 4, 4, 'WAON');
INSERT INTO 支払方法詳細マスタ (支払方法コード, 支払方法詳細コード, 表示順, 支払方法詳細名) VALUES (3, 5, 5, 'トライアルカード');

INSERT INTO 大分類マスタ (大分類コード, 表示順, 大分類名) VALUES (1, 1, '食費');
INSERT INTO 大分類マスタ (大分類コード, 表示順, 大分類名) VALUES (2, 2, '日用品');
INSERT INTO 大分類マスタ (大分類コード, 表示順, 大分類名) VALUES (3, 3, '交通費');
INSERT INTO 中分類マスタ (大分類コード, 中分類コード, 表示順, 中分類名) VALUES (1, 1, 1, '食料品');
INSERT INTO 中分類マスタ (大分類コード, 中分類コード, 表示順, 中分類名) VALUES (1, 2, 2, '外食');
INSERT INTO 小分類マスタ (大分類コード, 中分類コード, 小分類コード, 表示順, 小分類名) VALUES (1, 1, 1, 1, '野菜');
INSERT INTO 小分類マスタ (大分類コード, 中分類コード, 小分類コード, 表示順, 小分類名) VALUES (1, 1, 2, 2, '肉・魚');

INSERT INTO チャージマスタ (チャージ番号, 表示順, チャージ名, 入金支払方法コード, 入金支払方法詳細コード, 出金支払方法コード, 出金支払方法詳細コード)
    VALUES (1, 1, 'PayPayチャージ', 3, 1, 1, 0);
