-- Sample data for the ERP stand-in (stubs/erp/schema.sql): two stores, a handful of
-- products, and two months of movement around today (CURRENT_DATE - 45 .. CURRENT_DATE + 15
-- for payables/receivables, CURRENT_DATE - 45 .. CURRENT_DATE for sales and stock).
-- Load after the schema: psql -d erp -f stubs/erp/sample-data.sql

-- Stores and suppliers (the stores' own registrations are fornecedor 1 and 2)
INSERT INTO fornecedor (id, razaosocial, nomefantasia, cnpj, inscricaoestadual, endereco, numero, complemento, bairro, cep, id_municipio, id_estado, id_pais, telefone, datacadastro, observacao, id_situacaocadastro) VALUES
 (1, 'Mercado Exemplo Centro Ltda', 'Exemplo Centro', 11222333000181, '110042490114', 'Rua das Flores', '100', NULL, 'Centro', 1010000, 3550308, 35, 1058, '1130000001', CURRENT_DATE - 900, NULL, 1),
 (2, 'Mercado Exemplo Bairro Ltda', 'Exemplo Bairro', 11222333000262, '110042490115', 'Avenida Brasil', '2000', 'Loja 2', 'Jardim', 1020000, 3550308, 35, 1058, '1130000002', CURRENT_DATE - 800, NULL, 1),
 (3, 'Distribuidora Alimentos SA', 'Dist Alimentos', 44555666000199, NULL, 'Rodovia 1', 'km 10', NULL, 'Industrial', 6000000, 3509502, 35, 1058, '1930000003', CURRENT_DATE - 700, NULL, 1),
 (4, 'Bebidas do Vale Ltda', 'Bebidas Vale', 77888999000155, NULL, 'Rua da Fabrica', '5', NULL, 'Distrito', 7000000, 3509502, 35, 1058, '1930000004', CURRENT_DATE - 600, 'entrega semanal', 1);
INSERT INTO loja (id, descricao, id_fornecedor, id_situacaocadastro) VALUES (1, 'LOJA CENTRO', 1, 1), (2, 'LOJA BAIRRO', 2, 1);
INSERT INTO empresa (id, razaosocial) VALUES (1, 'Grupo Exemplo');
INSERT INTO clienteeventual (id, nome) VALUES (1, 'Cliente Avulso'), (2, 'Restaurante Sabor');
INSERT INTO tiporeceita (id, descricao) VALUES (1, 'ALUGUEL'), (2, 'BONIFICACAO');
INSERT INTO usuario (id, nome) VALUES (0, 'SISTEMA'), (1, 'GERENTE');
INSERT INTO versao (id, versao, id_programa) VALUES (1, '4.0.0', 0), (2, '4.2.1', 0);

-- Merchandise tree: level 1 = department, 2 = section, 3 = group (unused codes are 0)
INSERT INTO mercadologico (id, descricao, nivel, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5) VALUES
 (1, 'MERCEARIA', 1, 1, 0, 0, 0, 0), (2, 'BEBIDAS', 1, 2, 0, 0, 0, 0),
 (3, 'MERCEARIA BASICA', 2, 1, 1, 0, 0, 0), (4, 'BEBIDAS FRIAS', 2, 2, 1, 0, 0, 0),
 (5, 'GRAOS', 3, 1, 1, 1, 0, 0), (6, 'REFRIGERANTES', 3, 2, 1, 1, 0, 0);
INSERT INTO tipoembalagem (id, descricao) VALUES (1, 'UN'), (2, 'KG'), (3, 'CX');
INSERT INTO familiaproduto (id, descricao, id_situacaocadastro) VALUES (1, 'ARROZ', 1), (2, 'REFRIGERANTE COLA', 1);
INSERT INTO produto (id, descricaocompleta, id_fornecedorfabricante, id_tipoembalagem, id_familiaproduto, qtdembalagem, mercadologico1, mercadologico2, mercadologico3, mercadologico4, mercadologico5) VALUES
 (1, 'ARROZ TIPO 1 5KG', 3, 1, 1, 1, 1, 1, 1, 0, 0),
 (2, 'FEIJAO CARIOCA 1KG', 3, 1, NULL, 1, 1, 1, 1, 0, 0),
 (3, 'ACUCAR REFINADO 1KG', 3, 1, NULL, 1, 1, 1, 1, 0, 0),
 (4, 'REFRIGERANTE COLA 2L', 4, 1, 2, 6, 2, 1, 1, 0, 0),
 (5, 'REFRIGERANTE GUARANA 2L', 4, 1, NULL, 6, 2, 1, 1, 0, 0),
 (6, 'AGUA MINERAL 500ML', 4, 1, NULL, 12, 2, 1, 1, 0, 0);
INSERT INTO produtocomplemento (id_loja, id_produto, custocomimposto)
 SELECT l, p, 2.5 * p + 1 FROM generate_series(1, 2) l, generate_series(1, 6) p;
INSERT INTO aliquota (id, descricao, situacaotributaria) VALUES (1, 'TRIBUTADO 18%', 0), (2, 'SUBSTITUIDO', 60);
INSERT INTO produtoaliquota (id_produto, id_estado, id_aliquotaconsumidor) SELECT p, 35, CASE WHEN p >= 4 THEN 2 ELSE 1 END FROM generate_series(1, 6) p;
INSERT INTO comprador (id, nome) VALUES (1, 'COMPRADOR MERCEARIA'), (2, 'COMPRADOR BEBIDAS');

-- Daily sales per store and product (public.venda), 45 days up to today
INSERT INTO venda (id_loja, id_produto, id_comprador, data, quantidade, valortotal, precovenda, custocomimposto, custosemimposto, icmsdebito, piscofins, operacional, oferta)
 SELECT l, p, CASE WHEN p >= 4 THEN 2 ELSE 1 END, d::date,
        q, q * (4 * p + 2), 4 * p + 2, 2.5 * p + 1, 2.2 * p + 0.8, 18, 9.25, 3, (EXTRACT(DAY FROM d)::int % 7 = 0)
 FROM generate_series(1, 2) l, generate_series(1, 6) p,
      generate_series(CURRENT_DATE - 45, CURRENT_DATE, interval '1 day') d,
      LATERAL (SELECT (10 + p * 2 + l * 3 + EXTRACT(DAY FROM d)::int % 5)::numeric AS q) x;
INSERT INTO oferta (id_loja, id_produto, datainicio, datatermino, preconormal, precooferta) VALUES
 (1, 4, CURRENT_DATE - 10, CURRENT_DATE + 5, 18.00, 15.90), (2, 1, CURRENT_DATE - 20, CURRENT_DATE - 5, 6.00, 5.49);
INSERT INTO verbasellout (id, datainicio, datatermino) VALUES (1, CURRENT_DATE - 30, CURRENT_DATE);
INSERT INTO verbaselloutitem (id_verbasellout, id_produto, valor) VALUES (1, 4, 0.50), (1, 5, 0.30);
INSERT INTO verbaselloutloja (id_verbasellout, id_loja) VALUES (1, 1), (1, 2);

-- Point of sale: 4 coupons per store and day, 3 items each, one payment each
INSERT INTO pdv.finalizadora (id, descricao) VALUES (1, 'DINHEIRO'), (2, 'CARTAO CREDITO'), (3, 'CARTAO DEBITO'), (4, 'PIX');
INSERT INTO pdv.venda (id, id_loja, data, cancelado, horatermino)
 SELECT row_number() OVER (ORDER BY d, l, c), l, d::date, (c = 4 AND EXTRACT(DAY FROM d)::int % 10 = 0), make_time(8 + c * 2 + l, 15, 0)
 FROM generate_series(CURRENT_DATE - 45, CURRENT_DATE, interval '1 day') d, generate_series(1, 2) l, generate_series(1, 4) c;
INSERT INTO pdv.vendaitem (id_venda, id_produto, data, quantidade, valortotal, valordesconto, valordescontocupom, valoracrescimo, valoracrescimocupom, valorcancelado, cancelado, oferta, custocomimposto)
 SELECT v.id, ((v.id + k) % 6) + 1, v.data, k, k * (4 * (((v.id + k) % 6) + 1) + 2), CASE WHEN k = 1 THEN 0.50 ELSE 0 END, 0, 0, 0, 0, false, (((v.id + k) % 6) + 1) = 4, 2.5 * (((v.id + k) % 6) + 1) + 1
 FROM pdv.venda v, generate_series(1, 3) k;
INSERT INTO pdv.vendafinalizadora (id_venda, id_finalizadora, valor, troco)
 SELECT v.id, (v.id % 4) + 1, s.total + CASE WHEN v.id % 4 = 0 THEN 5 ELSE 0 END, CASE WHEN v.id % 4 = 0 THEN 5 ELSE 0 END
 FROM pdv.venda v JOIN (SELECT id_venda, SUM(valortotal - valordesconto) AS total FROM pdv.vendaitem GROUP BY id_venda) s ON s.id_venda = v.id;
INSERT INTO pdv.consistencia (id_loja, data) SELECT l, d::date FROM generate_series(1, 2) l, generate_series(CURRENT_DATE - 45, CURRENT_DATE - 1, interval '1 day') d;

-- Cash-and-carry (atacarejo) sales, store 2
INSERT INTO atacarejo.venda (id, id_loja, id_notasaida, id_situacaovenda, datahoraemissao)
 SELECT n, 2, NULL, 3, (CURRENT_DATE - n * 3) + time '10:00' FROM generate_series(1, 10) n;
INSERT INTO atacarejo.vendaitem (id_venda, id_produto, quantidade, valortotal, valordesconto, custocomimposto, custosemimposto)
 SELECT n, p, 24, 24 * (3.8 * p + 1.5), 0, 2.5 * p + 1, 2.2 * p + 0.8 FROM generate_series(1, 10) n, generate_series(1, 6, 2) p;

-- Stock: a daily position per store and product
INSERT INTO estoque (id_loja, id_produto, data, estoque, custocomimposto, quantidadevendamedia, troca, cestabasica)
 SELECT l, p, d::date, 200 + p * 10 - EXTRACT(DAY FROM d)::int, 2.5 * p + 1, 12 + p, p % 2, CASE WHEN p <= 3 THEN 5 ELSE 0 END
 FROM generate_series(1, 2) l, generate_series(1, 6) p, generate_series(CURRENT_DATE - 45, CURRENT_DATE, interval '1 day') d;
INSERT INTO transferenciainterna (id_loja, id_produto, data, quantidade, custocomimposto, mercadologico1)
 SELECT l, 1, CURRENT_DATE - n * 7, 10, 3.5, 1 FROM generate_series(1, 2) l, generate_series(0, 6) n;
INSERT INTO tipomotivoperda (id, descricao) VALUES (1, 'VENCIDO'), (2, 'AVARIA');
INSERT INTO tipomotivoquebra (id, descricao) VALUES (1, 'QUEBRA OPERACIONAL'), (2, 'FURTO');
INSERT INTO tipoconsumo (id, descricao) VALUES (1, 'USO INTERNO'), (2, 'DEGUSTACAO');
INSERT INTO perda (id_loja, id_produto, data, quantidade, custocomimposto, id_tipomotivoperda)
 SELECT l, (n % 6) + 1, CURRENT_DATE - n * 2, 1 + n % 3, 2.5 * ((n % 6) + 1) + 1, (n % 2) + 1 FROM generate_series(1, 2) l, generate_series(0, 22) n;
INSERT INTO quebra (id_loja, id_produto, data, quantidade, custocomimposto, id_tipomotivoquebra)
 SELECT l, (n % 6) + 1, CURRENT_DATE - n * 3, 2, 2.5 * ((n % 6) + 1) + 1, (n % 2) + 1 FROM generate_series(1, 2) l, generate_series(0, 15) n;
INSERT INTO consumo (id_loja, id_produto, data, quantidade, custocomimposto, id_tipoconsumo)
 SELECT l, (n % 3) + 1, CURRENT_DATE - n * 5, 1, 2.5 * ((n % 3) + 1) + 1, (n % 2) + 1 FROM generate_series(1, 2) l, generate_series(0, 9) n;
INSERT INTO transformado (id_loja, id_produto, data, quantidade, custocomimposto, id_situacaotransformado)
 SELECT l, 2, CURRENT_DATE - n * 10, 5, 4.0, 1 FROM generate_series(1, 2) l, generate_series(0, 4) n;
INSERT INTO transformadoitem (id_transformado, id_produto, quantidade, custocomimposto) SELECT id, 3, 5, 3.5 FROM transformado;

-- Entry/exit types and CFOPs
INSERT INTO tipoentrada (id, descricao, tipo, id_situacaocadastro, contabilizapelrifen) VALUES
 (1, 'COMPRA MERCADORIA', 'E', 1, true), (2, 'BONIFICACAO', 'B', 1, false), (3, 'DESPESA', 'D', 1, true);
INSERT INTO tiposaida (id, descricao, tipo, id_situacaocadastro, adicionavenda, gerareceber) VALUES
 (1, 'VENDA', 'V', 1, true, true), (2, 'DEVOLUCAO FORNECEDOR', 'D', 1, false, true), (3, 'TRANSFERENCIA', 'T', 1, false, false);
INSERT INTO entradasaidatipoentrada (id_tipoentrada) VALUES (1);
INSERT INTO entradasaidatiposaida (id_tiposaida) VALUES (1), (3);
INSERT INTO entradasaidatipodevolucaovenda (id_tiposaida) VALUES (2);
INSERT INTO cfop (cfop, descricao, bonificado) VALUES ('1102', 'COMPRA PARA COMERCIALIZACAO', false), ('1910', 'BONIFICACAO', true), ('5102', 'VENDA', false), ('5202', 'DEVOLUCAO', false);

-- Purchase orders and incoming invoices: one per store and supplier each week, fully delivered
-- (id_tipoatendidopedido 2); three past-due orders below are not (0) or partially (1) delivered
INSERT INTO pedido (id, id_loja, id_fornecedor, id_situacaopedido, id_tipoatendidopedido, datacompra, dataentrega, valortotal)
 SELECT row_number() OVER (ORDER BY w, l, f), l, f, 2, 2, CURRENT_DATE - w * 7 - 3, CURRENT_DATE - w * 7, 0
 FROM generate_series(0, 6) w, generate_series(1, 2) l, generate_series(3, 4) f;
INSERT INTO pedidoitem (id_pedido, id_produto, id_tipopedido, valortotal)
 SELECT pe.id, p, 1, 100 * (2.5 * p + 1) FROM pedido pe, generate_series(1, 6) p WHERE (p >= 4) = (pe.id_fornecedor = 4);
UPDATE pedido pe SET valortotal = (SELECT SUM(valortotal) FROM pedidoitem i WHERE i.id_pedido = pe.id);
INSERT INTO notaentrada (id, id_loja, id_fornecedor, id_tipoentrada, id_situacaonotaentrada, numeronota, dataemissao, dataentrada, valortotal)
 SELECT id, id_loja, id_fornecedor, 1, 1, 1000 + id, dataentrega - 1, dataentrega, valortotal FROM pedido;
INSERT INTO notaentradapedido (id_notaentrada, id_pedido) SELECT id, id FROM pedido;
INSERT INTO pedido (id, id_loja, id_fornecedor, id_situacaopedido, id_tipoatendidopedido, datacompra, dataentrega, valortotal) VALUES
 (201, 1, 3, 2, 0, CURRENT_DATE - 10, CURRENT_DATE - 4, 480), (202, 2, 4, 2, 0, CURRENT_DATE - 16, CURRENT_DATE - 9, 950), (203, 1, 4, 2, 1, CURRENT_DATE - 12, CURRENT_DATE - 6, 1200);
INSERT INTO notaentradaitem (id_notaentrada, id_produto, id_tipoentrada, cfop, quantidade, qtdembalagem, valor, valortotal, valortotalfinal, custocomimposto, custocomimpostoanterior)
 SELECT i.id_pedido, i.id_produto, 1, '1102', 100, 1, 2.5 * i.id_produto + 1, i.valortotal, i.valortotal, 2.5 * i.id_produto + 1, 2.4 * i.id_produto + 1 FROM pedidoitem i;
-- a bonus invoice (bonificacao) for store 1
INSERT INTO notaentrada (id, id_loja, id_fornecedor, id_tipoentrada, id_situacaonotaentrada, numeronota, dataemissao, dataentrada, valortotal) VALUES (100, 1, 4, 2, 1, 5000, CURRENT_DATE - 12, CURRENT_DATE - 11, 90);
INSERT INTO notaentradaitem (id_notaentrada, id_produto, id_tipoentrada, cfop, quantidade, qtdembalagem, valor, valortotal, valortotalfinal, custocomimposto, custocomimpostoanterior) VALUES (100, 4, 2, '1910', 10, 6, 9, 90, 90, 11, 11);
INSERT INTO notaentradacentrocusto (id_notaentrada, id_loja, percentual) SELECT id, id_loja, 100 FROM notaentrada;

-- Outgoing invoices: transfers and supplier returns
INSERT INTO notasaida (id, id_loja, id_tiposaida, id_fornecedordestinatario, id_situacaonotasaida, id_situacaonfe, numeronota, datasaida, valortotal)
 SELECT n, (n % 2) + 1, CASE WHEN n % 3 = 0 THEN 2 ELSE 3 END, CASE WHEN n % 3 = 0 THEN 3 ELSE 2 - n % 2 END, 1, 1, 7000 + n, CURRENT_DATE - n * 4, 0 FROM generate_series(1, 10) n;
INSERT INTO notasaidaitem (id_notasaida, id_produto, id_tiposaida, quantidade, qtdembalagem, valortotal, valordesconto, valoripi, valoricmssubstituicao, valorfcpst)
 SELECT n.id, p, n.id_tiposaida, 5, 1, 5 * (2.5 * p + 1), 0, 0, 0, 0 FROM notasaida n, generate_series(1, 3) p;
UPDATE notasaida n SET valortotal = (SELECT SUM(valortotal) FROM notasaidaitem i WHERE i.id_notasaida = n.id);

-- Payables: the purchase invoices in two instalments (+15 and +30 days), paid when due date passed
INSERT INTO pagarfornecedor (id, id_loja, id_fornecedor, id_tipoentrada, id_notaentrada, id_notadespesa, id_pagaroutrasdespesas, numerodocumento, dataemissao)
 SELECT id, id_loja, id_fornecedor, id_tipoentrada, id, NULL, NULL, numeronota, dataemissao FROM notaentrada;
INSERT INTO pagarfornecedorparcela (id, id_pagarfornecedor, numeroparcela, datavencimento, datapagamento, valor, valoracrescimo, observacao, id_situacaopagarfornecedorparcela)
 SELECT pf.id * 10 + k, pf.id, k, n.dataentrada + 15 * k, CASE WHEN n.dataentrada + 15 * k < CURRENT_DATE THEN n.dataentrada + 15 * k END,
        round(n.valortotal / 2, 2), 0, '', CASE WHEN n.dataentrada + 15 * k < CURRENT_DATE THEN 1 ELSE 0 END
 FROM pagarfornecedor pf JOIN notaentrada n ON n.id = pf.id_notaentrada, generate_series(1, 2) k;
INSERT INTO pagarfornecedorparcelaabatimento (id_pagarfornecedorparcela, valor) SELECT id, 5 FROM pagarfornecedorparcela WHERE id % 7 = 1;
INSERT INTO pagaradiantamento (id, id_loja, id_fornecedor, numerodocumento, datapagamento, valor, observacao, id_situacaopagaradiantamento) VALUES
 (1, 1, 3, 900, CURRENT_DATE - 20, 300, 'ADIANTAMENTO PEDIDO', 1), (2, 2, 4, 901, CURRENT_DATE - 5, 150, '', 1);
INSERT INTO pagarfornecedorparcelaadiantamento (id_pagarfornecedorparcela, id_pagaradiantamento, valor) SELECT MIN(id), 1, 50 FROM pagarfornecedorparcela;

-- Receivables
INSERT INTO tiporecebivel (id, descricao, id_tipocartaotef) VALUES (1, 'DINHEIRO', NULL), (2, 'CARTAO CREDITO', 1), (3, 'CARTAO DEBITO', 2), (4, 'PIX', NULL), (5, 'CARTEIRA DIGITAL', NULL);
INSERT INTO recebivelconfiguracao (id_loja, id_tiporecebivel, taxa) SELECT l, t, CASE t WHEN 2 THEN 2.5 WHEN 3 THEN 1.2 ELSE 0 END FROM generate_series(1, 2) l, generate_series(1, 5) t;
INSERT INTO recebercaixa (id, id_loja, id_tiporecebivel, dataemissao, datavencimento, valor, id_situacaorecebercaixa)
 SELECT row_number() OVER (ORDER BY d, l, t), l, t, d::date, d::date + CASE t WHEN 2 THEN 30 WHEN 3 THEN 1 ELSE 0 END, 300 + 50 * t + 10 * l,
        CASE WHEN d::date + CASE t WHEN 2 THEN 30 WHEN 3 THEN 1 ELSE 0 END < CURRENT_DATE THEN 1 ELSE 0 END
 FROM generate_series(CURRENT_DATE - 45, CURRENT_DATE, interval '1 day') d, generate_series(1, 2) l, generate_series(1, 5) t;
INSERT INTO recebercaixaitem (id_recebercaixa, id_loja, id_tiporecebivel, datapagamento, valor, valordesconto, valorjuros, valormulta, valortaxa)
 SELECT id, id_loja, id_tiporecebivel, datavencimento, valor, 0, 0, 0, CASE id_tiporecebivel WHEN 2 THEN round(valor * 0.025, 2) WHEN 3 THEN round(valor * 0.012, 2) ELSE 0 END
 FROM recebercaixa WHERE id_situacaorecebercaixa = 1;
INSERT INTO recebercheque (id, id_loja, data, datadeposito, valor, id_situacaorecebercheque)
 SELECT n, (n % 2) + 1, CURRENT_DATE - n * 5, CURRENT_DATE - n * 5 + 30, 250 + n * 10, CASE WHEN CURRENT_DATE - n * 5 + 30 < CURRENT_DATE THEN 1 ELSE 0 END FROM generate_series(1, 8) n;
INSERT INTO receberchequeitem (id_recebercheque, datapagamento, valor, valordesconto, valorjuros, valormulta, valortotal, observacao)
 SELECT id, datadeposito, valor, 0, 0, 0, valor, '' FROM recebercheque WHERE id_situacaorecebercheque = 1;
INSERT INTO recebercontrato (id, id_fornecedor, dataemissao, datavencimento, valor, valorabatimento, observacao, id_situacaorecebercontrato)
 SELECT n, 3 + n % 2, CURRENT_DATE - 40 + n * 10, CURRENT_DATE - 30 + n * 10, 500, 0, 'CONTRATO EXPOSICAO', CASE WHEN CURRENT_DATE - 30 + n * 10 < CURRENT_DATE THEN 1 ELSE 0 END FROM generate_series(1, 4) n;
INSERT INTO receberconveniado (id, id_loja, id_empresa, dataemissao, datavencimento, valor, observacao, id_situacaoreceberconveniado)
 SELECT n, (n % 2) + 1, 1, CURRENT_DATE - 45 + n * 6, CURRENT_DATE - 15 + n * 6, 120 + n, '', CASE WHEN CURRENT_DATE - 15 + n * 6 < CURRENT_DATE THEN 1 ELSE 0 END FROM generate_series(1, 8) n;
INSERT INTO recebercreditorotativo (id, id_loja, valorjuros, dataemissao, datavencimento, valor, observacao, id_situacaorecebercreditorotativo)
 SELECT n, (n % 2) + 1, 0, CURRENT_DATE - 45 + n * 6, CURRENT_DATE - 15 + n * 6, 80 + n, '', CASE WHEN CURRENT_DATE - 15 + n * 6 < CURRENT_DATE THEN 1 ELSE 0 END FROM generate_series(1, 8) n;
INSERT INTO receberdevolucao (id, id_loja, id_fornecedor, numeronota, valorabatimento, dataemissao, datavencimento, valor, observacao, id_situacaoreceberdevolucao)
 SELECT n.id, n.id_loja, n.id_fornecedordestinatario, n.numeronota, 0, n.datasaida, n.datasaida + 20, n.valortotal, '', CASE WHEN n.datasaida + 20 < CURRENT_DATE THEN 1 ELSE 0 END FROM notasaida n WHERE n.id_tiposaida = 2;
INSERT INTO receberoutrasreceitas (id, id_loja, id_clienteeventual, id_fornecedor, id_tiporeceita, dataemissao, datavencimento, valor, observacao, id_situacaoreceberoutrasreceitas)
 SELECT n, (n % 2) + 1, 2, NULL, (n % 2) + 1, CURRENT_DATE - 40 + n * 10, CURRENT_DATE - 35 + n * 10, 1000, 'ALUGUEL ESPACO', CASE WHEN CURRENT_DATE - 35 + n * 10 < CURRENT_DATE THEN 1 ELSE 0 END FROM generate_series(1, 4) n;
INSERT INTO recebervendaprazo (id, id_loja, id_clienteeventual, dataemissao, datavencimento, valor, observacao, id_situacaorecebervendaprazo)
 SELECT n, (n % 2) + 1, 2, CURRENT_DATE - 45 + n * 6, CURRENT_DATE - 15 + n * 6, 200 + n * 5, '', CASE WHEN CURRENT_DATE - 15 + n * 6 < CURRENT_DATE THEN 1 ELSE 0 END FROM generate_series(1, 8) n;
INSERT INTO receberverba (id, id_loja, id_fornecedor, valorabatimento, dataemissao, datavencimento, valor, observacao, id_situacaoreceberverba)
 SELECT n, (n % 2) + 1, 3 + n % 2, 0, CURRENT_DATE - 40 + n * 10, CURRENT_DATE - 30 + n * 10, 400, 'VERBA ANIVERSARIO', CASE WHEN CURRENT_DATE - 30 + n * 10 < CURRENT_DATE THEN 1 ELSE 0 END FROM generate_series(1, 4) n;
INSERT INTO recebercontratoitem (id_recebercontrato, datapagamento, valor, valordesconto, valorjuros, valormulta, valortotal, observacao) SELECT id, datavencimento, valor, 0, 0, 0, valor, '' FROM recebercontrato WHERE id_situacaorecebercontrato = 1;
INSERT INTO receberconveniadoitem (id_receberconveniado, datapagamento, valor, valordesconto, valorjuros, valormulta, valortotal, observacao) SELECT id, datavencimento, valor, 0, 0, 0, valor, '' FROM receberconveniado WHERE id_situacaoreceberconveniado = 1;
INSERT INTO recebercreditorotativoitem (id_recebercreditorotativo, datapagamento, valor, valordesconto, valorjuros, valormulta, valortotal, observacao) SELECT id, datavencimento, valor, 0, 0, 0, valor, '' FROM recebercreditorotativo WHERE id_situacaorecebercreditorotativo = 1;
INSERT INTO receberdevolucaoitem (id_receberdevolucao, datapagamento, valor, valordesconto, valorjuros, valormulta, valortotal, observacao) SELECT id, datavencimento, valor, 0, 0, 0, valor, '' FROM receberdevolucao WHERE id_situacaoreceberdevolucao = 1;
INSERT INTO receberoutrasreceitasitem (id_receberoutrasreceitas, datapagamento, valor, valordesconto, valorjuros, valormulta, valortotal, observacao) SELECT id, datavencimento, valor, 0, 0, 0, valor, '' FROM receberoutrasreceitas WHERE id_situacaoreceberoutrasreceitas = 1;
INSERT INTO recebervendaprazoitem (id_recebervendaprazo, datapagamento, valor, valordesconto, valorjuros, valormulta, valortotal, observacao) SELECT id, datavencimento, valor, 0, 0, 0, valor, '' FROM recebervendaprazo WHERE id_situacaorecebervendaprazo = 1;
INSERT INTO receberverbaitem (id_receberverba, datapagamento, valor, valordesconto, valorjuros, valormulta, valortotal, observacao) SELECT id, datavencimento, valor, 0, 0, 0, valor, '' FROM receberverba WHERE id_situacaoreceberverba = 1;

-- Transaction log read by the Sync's timer (forms 32 mercadologico, 178 tipoentrada, 180 tiposaida, 144 consistencia)
INSERT INTO formulario (id, descricao) VALUES (32, 'MERCADOLOGICO'), (144, 'CONSISTENCIA PDV'), (178, 'TIPO ENTRADA'), (180, 'TIPO SAIDA');
INSERT INTO tipotransacao (id, descricao) VALUES (0, 'INCLUSAO'), (1, 'ALTERACAO'), (2, 'EXCLUSAO');
INSERT INTO logtransacao (id_loja, referencia, id_referencia, id_formulario, id_tipotransacao, id_usuario, datahora, observacao) VALUES
 (1, 6, 6, 32, 0, 1, now()::timestamp - interval '3 hours', 'MERCADOLOGICO INCLUIDO'),
 (1, 1, 1, 178, 1, 1, now()::timestamp - interval '2 hours', 'TIPO ENTRADA ALTERADO'),
 (2, 3, 3, 180, 1, 1, now()::timestamp - interval '90 minutes', 'TIPO SAIDA ALTERADO'),
 (1, 0, 0, 144, 0, 0, now()::timestamp - interval '1 hour', 'CONSISTENCIA'),
 (2, 0, 0, 144, 0, 0, now()::timestamp - interval '30 minutes', 'CONSISTENCIA');

-- Bank accounts, reconciled every 5 days
INSERT INTO banco (id, descricao) VALUES (1, 'BANCO DO BRASIL'), (341, 'ITAU');
INSERT INTO contacorrente (id, id_loja, id_banco, agencia, conta, id_situacaocadastro) VALUES (1, 1, 1, '1234-5', '10001-0', 1), (2, 1, 341, '0500', '22002-1', 1), (3, 2, 1, '1234-5', '10002-9', 1);
INSERT INTO conciliacaobancaria (id_contacorrente, data, saldo) SELECT c, CURRENT_DATE - n * 5, 10000 * c + n * 100 FROM generate_series(1, 3) c, generate_series(0, 9) n;
