-- The tests' own rows: the firm with UyumSoft (2) and the stand-in's test account, a customer, a
-- producer, a dispatch record (1), a receipt with a line (2) and a receipt without lines (3).
INSERT INTO FIRMASABITLERI (ID, FIRMA_UNVANI, FIRMA_VERGI_NO, E_FATURA_FIRMA, E_FATURA_FIRMA_KODU, E_FATURA_KULLANICI_ADI, E_FATURA_SIFRE, E_FATURA, E_IRSALIYE)
VALUES (1, 'Test Ltd.', '1111111111', 2, 'TEST', 'test', 'gizli', 1, 1);
INSERT INTO E_FATURA_SERILERI (ID, SERI, FK_EBELGE_TIPI) VALUES (1, 'FAT', 1), (2, 'ARS', 2), (3, 'IRS', 3);
INSERT INTO CARI (ID, UNVAN, VERGI_NO) VALUES (1, 'Alıcı A.Ş.', '2222222222'), (2, 'Üretici', '33333333333');
INSERT INTO FIS (ID, FK_CARI, TARIH, BELGENO) VALUES (1, 1, '2026-03-01', 'IRS'), (2, 2, '2026-03-01', 'MST'), (3, 2, '2026-03-01', 'MST');
INSERT INTO FIS_SATIR (ID, FK_FIS, URUN_ADI, MIKTAR, BIRIM, FIYAT, TUTAR) VALUES (1, 1, 'Un', 2, 'C62', 10, 20), (2, 2, 'Buğday', 5, 'KGM', 3, 15);
INSERT INTO FINANS (ID, FIS, BELGENO) VALUES (1, 1, NULL), (2, 2, NULL), (3, 3, NULL);
